/*
 * Fixes the lot service address, and each method subclass appends its name, for example
 * lotService.asmx/getPlateStatus. Because the address starts with DEFAULT_BASE_URL,
 * RANGER_SERVICE_URL can replace that host.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.LotService.Common
{
    public class RangerLotService : RangerService
    {
        #region Constants

        protected const string SERVICE_URL_SEGMENT = "https://www.service.example/pp/lotService.asmx/";

        #endregion

        public RangerLotService () : base ()
        {
            Logger.Trace ("[RangerLotService:RangerLotService]");

            ServiceUrlSegment = SERVICE_URL_SEGMENT;
        }
    }
}
