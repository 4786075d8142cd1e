/*
 * Response wrapper for the violation save call, typed on SaveResponsePayload. The constructor only
 * chains to the base and logs.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.WebServices;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Save
{
    public class SaveResponse : RangerResponse<SaveResponsePayload>
    {
        public SaveResponse () : base()
        {
            Logger.Trace ("[SaveResponse:SaveResponse]");
        }
    }
}
