/*
 * Request wrapper for the transfer-notification call, typed on its payload class. The req property
 * is a getter-only alias that returns the inherited Payload, so both names reach the same payload
 * object.
 */
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.SecurityService.Validate;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.CommsService.TransferNotificationToDevice
{
    public class TransferNotificationToDeviceRequest : RangerRequest<TransferNotificationToDeviceRequestPayload>
    {
        #region Property Alias

        public TransferNotificationToDeviceRequestPayload req
        {
            get => Payload;
        }

        #endregion
        public TransferNotificationToDeviceRequest ()
        {
            Logger.Trace ("[TransferNotificationToDeviceRequest:TransferNotificationToDeviceRequest]");
        }
    }
}
