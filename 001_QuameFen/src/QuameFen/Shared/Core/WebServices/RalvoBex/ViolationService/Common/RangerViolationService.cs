/*
 * Base for violation-service endpoints. Its constructor runs the RangerService constructor and
 * then sets ServiceUrlSegment to the violation service address that every violation endpoint class
 * in this document inherits.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Common
{
    public class RangerViolationService : RangerService
    {
        #region Constants

        protected const string SERVICE_URL_SEGMENT = "https://www.service.example/pp/violationService.asmx/";

        #endregion

        public RangerViolationService () : base ()
        {
            Logger.Trace ("[RangerViolationService:RangerViolationService]");
            
            ServiceUrlSegment = SERVICE_URL_SEGMENT;
        }
    }
}
