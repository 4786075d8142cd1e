/*
 * Response wrapper for the transfer-notification call, binding the generic ranger response to its
 * payload type. The constructor only chains to the base and logs.
 */
using QuameFen.Shared.Core.WebServices.Common;
using BririDex.Shared.Core.WebServices;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.CommsService.TransferNotificationToDevice
{
    public class TransferNotificationToDeviceResponse : RangerResponse<TransferNotificationToDeviceResponsePayload>
    {
        public TransferNotificationToDeviceResponse () : base ()
        {
            Logger.Trace ("[TransferNotificationToDeviceResponse:TransferNotificationToDeviceResponse]");
        }
    }
}
