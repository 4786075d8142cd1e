/*
 * Request wrapper for the handleTowJobStatus call. req is a getter-only alias for the inherited
 * Payload, so code reading req or Payload sees the same HandleTowJobStatusRequestPayload instance.
 */
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.SecurityService.Validate;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.HandleTowJobStatus
{
    public class HandleTowJobStatusRequest : RangerRequest<HandleTowJobStatusRequestPayload>
    {
        #region Property Alias

        public HandleTowJobStatusRequestPayload req
        {
            get => Payload;
        }

        #endregion

        public HandleTowJobStatusRequest ()
        {
            Logger.Trace ("[HandleTowJobStatusRequest:HandleTowJobStatusRequest]");
        }
    }
}
