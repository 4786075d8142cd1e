/*
 * Service of the getViolationByID call. After the RangerViolationService base constructor runs, it
 * traces and sets its method URL segment, the only thing it adds to that base.
 */
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Common;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.GetViolationByID
{
    public class GetViolationByIDService : RangerViolationService
    {
        #region Constants

        protected const string METHOD_URL_SEGMENT = "getViolationByID";

        #endregion

        public GetViolationByIDService () : base ()
        {
            Logger.Trace ("[GetViolationByIDService:GetViolationByIDService]");

            MethodUrlSegment = METHOD_URL_SEGMENT;
        }
    }
}
