/*
 * JSON data object carrying a string session identifier in the context of a transfer-notification
 * response.
 */
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.CommsService.TransferNotificationToDevice
{
    public class ContextDataObject : BaseJsonObject
    {
        public string SessionID { get; set; }
    }
}
