/*
 * Endpoint class for the violation validate method. The base constructor sets the violation
 * service address, and then this constructor sets MethodUrlSegment to the validate method name.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Common;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Validate
{
    public class ValidateService : RangerViolationService
    {
        #region Constants

        protected const string METHOD_URL_SEGMENT = "validate";

        #endregion

        public ValidateService () : base ()
        {
            Logger.Trace ("[ValidateService:ValidateService]");

            MethodUrlSegment = METHOD_URL_SEGMENT;
        }
    }
}
