/*
 * Endpoint class for the transferNotificationToDevice method. The base constructor first sets the
 * comms service address, then this constructor sets MethodUrlSegment to the method name, so an
 * instance carries both segments.
 */
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.CommsService.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.CommsService.TransferNotificationToDevice
{
    public class TransferNotificationToDeviceService : RangerCommsService
    {
        #region Constants

        protected const string METHOD_URL_SEGMENT = "transferNotificationToDevice";

        #endregion

        public TransferNotificationToDeviceService () : base ()
        {
            Logger.Trace ("[TransferNotificationToDeviceService:TransferNotificationToDeviceService]");

            MethodUrlSegment = METHOD_URL_SEGMENT;
        }
    }
}
