namespace TinyMessenger
{
    /// <summary>
    /// Defines a message subscription.
    /// </summary>
    public interface ITinyMessageSubscription
    {
        /// <summary>
        /// Gets the subscription token.
        /// </summary>
        /// <value>The subscription token.</value>
        TinyMessageSubscriptionToken SubscriptionToken { get; }

        /// <summary>
        /// Gets a value indicating whether delivery of the message to this subscriber should be attempted (i.e. it has not been garbage collected).
        /// </summary>
        /// <param name="message">The message to test.</param>
        /// <returns>True if delivery should be attempted, otherwise false.</returns>
        bool ShouldAttemptDelivery(ITinyMessage message);

        /// <summary>
        /// Delivers the specified message to the recipient.
        /// </summary>
        /// <param name="message">The message to deliver.</param>
        void Deliver(ITinyMessage message);
    }
}
