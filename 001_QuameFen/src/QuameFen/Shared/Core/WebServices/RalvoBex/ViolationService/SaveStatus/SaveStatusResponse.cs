/*
 * Response wrapper for the saveStatus call, typed on SaveStatusResponsePayload. The constructor
 * only chains to the base and logs.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.WebServices;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.SaveStatus
{
    public class SaveStatusResponse : RangerResponse<SaveStatusResponsePayload>
    {
        public SaveStatusResponse () : base()
        {
            Logger.Trace ("[SaveStatusResponse:SaveStatusResponse]");
        }
    }
}
