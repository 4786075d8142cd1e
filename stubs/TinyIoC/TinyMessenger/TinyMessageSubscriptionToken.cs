// Stand-in for TinyMessenger (TinyIoC's messenger): the handle of one subscription.
namespace TinyMessenger
{
    /// <summary>
    /// Represents an active subscription to a message; Unsubscribe takes it back.
    /// </summary>
    public sealed class TinyMessageSubscriptionToken
    {
        internal TinyMessageSubscriptionToken()
        {
        }
    }
}
