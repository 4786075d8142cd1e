/*
 * Response payload for the transfer-notification call: a session Context, a Count and one Message.
 * The constructor initialises none of these, so each stays null or zero unless the deserialized
 * data supplies it.
 */
using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.CommsService.TransferNotificationToDevice
{
    public class TransferNotificationToDeviceResponsePayload : RangerResponsePayload
    {
        public ContextDataObject Context { get; set; }
        public long Count { get; set; }
        public MessageDataObject Message { get; set; }

        public TransferNotificationToDeviceResponsePayload ()
        {
            Logger.Trace ("[TransferNotificationToDeviceResponsePayload:TransferNotificationToDeviceResponsePayload]");
        }
    }
}
