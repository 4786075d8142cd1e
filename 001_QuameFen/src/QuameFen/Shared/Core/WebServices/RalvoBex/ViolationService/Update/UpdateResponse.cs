/*
 * Response wrapper for the violation update call, typed on UpdateResponsePayload. The constructor
 * only logs after the base constructor runs.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.WebServices;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Update
{
    public class UpdateResponse : RangerResponse<UpdateResponsePayload>
    {
        public UpdateResponse () : base()
        {
            Logger.Trace ("[UpdateResponse:UpdateResponse]");
        }
    }
}
