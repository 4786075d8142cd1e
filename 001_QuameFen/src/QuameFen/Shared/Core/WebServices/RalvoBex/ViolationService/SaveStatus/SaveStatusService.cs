/*
 * Endpoint class for saveStatus. The base constructor sets the violation service address, and this
 * constructor then sets MethodUrlSegment to the saveStatus method name.
 */
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.SaveStatus
{
    public class SaveStatusService : RangerViolationService
    {
        #region Constants

        protected const string METHOD_URL_SEGMENT = "saveStatus";

        #endregion

        public SaveStatusService () : base ()
        {
            Logger.Trace ("[SaveStatusService:SaveStatusService]");

            MethodUrlSegment = METHOD_URL_SEGMENT;
        }
    }
}
