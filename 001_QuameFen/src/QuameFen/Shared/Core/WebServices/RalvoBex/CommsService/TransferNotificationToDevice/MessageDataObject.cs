/*
 * JSON data object for one notification message in the transfer-notification response. Identifiers
 * and sequence are longs, while the time, priority, choice and alert fields are kept as raw
 * strings, so any parsing of them is left to consumers.
 */
using BririDex.Shared.Core.WebServices;

namespace QuameFen.Shared.Core.WebServices.RalvoBex.CommsService.TransferNotificationToDevice
{
    public class MessageDataObject : BaseJsonObject
    {
        public long MessageID { get; set; }
        public long SessionID { get; set; }
        public string Token { get; set; }
        public long Sequence { get; set; }
        public string To { get; set; }
        public string From { get; set; }
        public string TimeSent { get; set; }
        public string Time { get; set; }
        public string Message { get; set; }
        public string Priority { get; set; }
        public string Choice { get; set; }
        public string Alert { get; set; }
    }
}
