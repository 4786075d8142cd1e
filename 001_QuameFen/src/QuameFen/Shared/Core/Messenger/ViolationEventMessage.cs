using BririDex.Shared.Core.Messenger;

using TinyMessenger;

namespace QuameFen.Shared.Core.Messenger
{
    /// <summary>
    /// Published when a violation is selected; a device-created violation is known by its offline
    /// id until the server gives it an id.
    /// </summary>
    public class ViolationEventMessage : BaseMessage
    {
        public ViolationEventMessage()
        {

        }

        public ViolationEvent ViolationEvent { get; set; }
        public long ViolationID { get; set; }
        public string OfflineID { get; set; }

        protected override void PublishAsync(ITinyMessengerHub oHub)
        {
            oHub.PublishAsync(this);
        }
    }
}
