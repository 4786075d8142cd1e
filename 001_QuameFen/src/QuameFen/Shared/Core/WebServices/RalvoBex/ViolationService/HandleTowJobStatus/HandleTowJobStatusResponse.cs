/*
 * Response wrapper for handleTowJobStatus, binding the generic ranger response to
 * HandleTowJobStatusResponsePayload. The constructor only logs.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.HandleTowJobStatus
{
    public class HandleTowJobStatusResponse : RangerResponse<HandleTowJobStatusResponsePayload>
    {
        public HandleTowJobStatusResponse () : base()
        {
            Logger.Trace ("[HandleTowJobStatusResponse:HandleTowJobStatusResponse]");
        }
    }
}
