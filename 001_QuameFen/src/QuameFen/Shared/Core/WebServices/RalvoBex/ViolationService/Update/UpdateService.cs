/*
 * Endpoint class for the violation update method. The base constructor sets the violation service
 * address, and then this constructor sets MethodUrlSegment to the update method name.
 */
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Update
{
    public class UpdateService : RangerViolationService
    {
        #region Constants

        protected const string METHOD_URL_SEGMENT = "update";

        #endregion

        public UpdateService () : base ()
        {
            Logger.Trace ("[UpdateService:UpdateService]");

            MethodUrlSegment = METHOD_URL_SEGMENT;
        }
    }
}
