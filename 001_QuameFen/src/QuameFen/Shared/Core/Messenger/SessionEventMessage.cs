using BririDex.Shared.Core.Messenger;

using TinyMessenger;

namespace QuameFen.Shared.Core.Messenger
{
    /// <summary>
    /// Published when a session starts (login, new or resumed) or ends (logout).
    /// </summary>
    public class SessionEventMessage : BaseMessage
    {
        public SessionEventMessage()
        {

        }

        public SessionEvent SessionEvent { get; set; }
        public LoginSessionType LoginSessionType { get; set; }

        protected override void PublishAsync(ITinyMessengerHub oHub)
        {
            oHub.PublishAsync(this);
        }
    }
}
