/*
 * Service of the saveSupplementalData call. After the RangerViolationService base constructor
 * runs, it traces and sets its method URL segment, the only thing it adds to that base.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Common;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.SaveSupplementalData
{
    public class SaveSupplementalDataService : RangerViolationService
    {
        #region Constants

        protected const string METHOD_URL_SEGMENT = "saveSupplementalData";

        #endregion

        public SaveSupplementalDataService () : base ()
        {
            Logger.Trace ("[SaveSupplementalDataService:SaveSupplementalDataService]");

            MethodUrlSegment = METHOD_URL_SEGMENT;
        }
    }
}
