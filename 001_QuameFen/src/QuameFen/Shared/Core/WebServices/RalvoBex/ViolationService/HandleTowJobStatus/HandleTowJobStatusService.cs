/*
 * Endpoint class for handleTowJobStatus. The base constructor sets the violation service address,
 * and then this constructor sets MethodUrlSegment to the method name.
 */
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.HandleTowJobStatus
{
    public class HandleTowJobStatusService : RangerViolationService
    {
        #region Constants

        protected const string METHOD_URL_SEGMENT = "handleTowJobStatus";

        #endregion

        public HandleTowJobStatusService () : base ()
        {
            Logger.Trace ("[HandleTowJobStatusService:HandleTowJobStatusService]");

            MethodUrlSegment = METHOD_URL_SEGMENT;
        }
    }
}
