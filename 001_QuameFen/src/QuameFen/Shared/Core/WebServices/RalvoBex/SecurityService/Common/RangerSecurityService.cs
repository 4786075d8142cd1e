/*
 * Base of the security services. Its constructor traces the call and sets the service URL segment,
 * which ends with a slash, for its subclasses to inherit.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.SecurityService.Common
{
    public class RangerSecurityService : RangerService
    {
        #region Constants

        protected const string SERVICE_URL_SEGMENT = "https://www.service.example/pp/securityService.asmx/";

        #endregion

        public RangerSecurityService () : base ()
        {
            Logger.Trace ("[RangerSecurityService:RangerSecurityService]");

            ServiceUrlSegment = SERVICE_URL_SEGMENT;
        }
    }
}
