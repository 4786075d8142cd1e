namespace TinyMessenger
{
    /// <summary>
    /// Defines a basic message proxy.
    /// </summary>
    public interface ITinyMessageProxy
    {
        /// <summary>
        /// Delivers the specified message.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="subscription">The subscription.</param>
        void Deliver(ITinyMessage message, ITinyMessageSubscription subscription);
    }
}
