/*
 * Base for comms-service endpoints. Its constructor sets ServiceUrlSegment to the comms service
 * address, and subclasses such as TransferNotificationToDeviceService pair it with their own
 * MethodUrlSegment.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.CommsService.Common
{
    public class RangerCommsService : RangerService
    {
        #region Constants

        protected const string SERVICE_URL_SEGMENT = "https://www.service.example/pp/commsService.asmx/";

        #endregion

        public RangerCommsService () : base ()
        {
            Logger.Trace ("[RangerCommsService:RangerCommsService]");
            
            ServiceUrlSegment = SERVICE_URL_SEGMENT;
        }
    }
}
