/*
 * Endpoint class for the violation save method. After the base constructor sets the violation
 * service address, this constructor sets MethodUrlSegment to the save method name.
 */
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.Save
{
    public class SaveService : RangerViolationService
    {
        #region Constants

        protected const string METHOD_URL_SEGMENT = "save";

        #endregion

        public SaveService () : base ()
        {
            Logger.Trace ("[SaveService:SaveService]");

            MethodUrlSegment = METHOD_URL_SEGMENT;
        }
    }
}
