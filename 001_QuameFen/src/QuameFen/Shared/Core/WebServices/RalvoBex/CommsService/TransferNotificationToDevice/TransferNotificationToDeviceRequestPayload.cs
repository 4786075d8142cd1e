/*
 * Request payload for the transfer-notification call, carrying a single ID that the constructor
 * sets to zero until the caller assigns one.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.CommsService.TransferNotificationToDevice
{
    public class TransferNotificationToDeviceRequestPayload : RangerRequestPayload
    {
        public long ID { get; set; }

        public TransferNotificationToDeviceRequestPayload ()
        {
            Logger.Trace ("[TransferNotificationToDeviceRequestPayload:TransferNotificationToDeviceRequestPayload]");

            // Init
            this.ID = 0;
        }
    }
}
