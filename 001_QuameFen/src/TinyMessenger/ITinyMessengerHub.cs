using System;

namespace TinyMessenger
{
    /// <summary>
    /// Defines a basic message service that uses automatic subscription removal (weak references).
    /// </summary>
    public interface ITinyMessengerHub
    {
        /// <summary>
        /// Subscribes to a message of the specified type.
        /// </summary>
        /// <typeparam name="TMessage">The type of message to subscribe to.</typeparam>
        /// <param name="deliveryAction">The message callback (delivery action).</param>
        /// <returns>The subscription token.</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction)
          where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribes to a message of the specified type.
        /// </summary>
        /// <typeparam name="TMessage">The type of message to subscribe to.</typeparam>
        /// <param name="deliveryAction">The message callback (delivery action).</param>
        /// <param name="proxy">The message proxy.</param>
        /// <returns>
        /// The subscription token.
        /// </returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, ITinyMessageProxy proxy)
          where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribes to a message of the specified type.
        /// </summary>
        /// <typeparam name="TMessage">The type of message to subscribe to.</typeparam>
        /// <param name="deliveryAction">The message callback (delivery action).</param>
        /// <param name="useStrongReferences">if set to <c>true</c> a strong reference is used,
        /// otherwise a weak reference is used.</param>
        /// <returns>
        /// The subscription token.
        /// Note: It is RECOMMENDED to use a weak reference if you are NOT explicitly Unsubscribing otherwise.
        /// If you plan to Unsubscribe when done, you should use a strong reference to avoid the subscription
        /// being Garbage Collected.
        /// </returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, bool useStrongReferences)
          where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribes to a message of the specified type.
        /// </summary>
        /// <typeparam name="TMessage">The type of message to subscribe to.</typeparam>
        /// <param name="deliveryAction">The message callback (delivery action).</param>
        /// <param name="useStrongReferences">if set to <c>true</c> a strong reference is used,
        /// otherwise a weak reference is used.</param>
        /// <param name="proxy">The message proxy.</param>
        /// <returns>
        /// The subscription token.
        /// Note: It is RECOMMENDED to use a weak reference if you are NOT explicitly Unsubscribing otherwise.
        /// If you plan to Unsubscribe when done, you should use a strong reference to avoid the subscription
        /// being Garbage Collected.
        /// </returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, bool useStrongReferences, ITinyMessageProxy proxy)
          where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribes to a message of the specified type.
        /// </summary>
        /// <typeparam name="TMessage">The type of message to subscribe to.</typeparam>
        /// <param name="deliveryAction">The message callback (delivery action).</param>
        /// <param name="messageFilter">The message filter.</param>
        /// <returns>The subscription token.</returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter)
          where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribes to a message of the specified type.
        /// </summary>
        /// <typeparam name="TMessage">The type of message to subscribe to.</typeparam>
        /// <param name="deliveryAction">The message callback (delivery action).</param>
        /// <param name="messageFilter">The message filter.</param>
        /// <param name="proxy">The message proxy.</param>
        /// <returns>
        /// The subscription token.
        /// </returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, ITinyMessageProxy proxy)
          where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribes to a message of the specified type.
        /// </summary>
        /// <typeparam name="TMessage">The type of message to subscribe to.</typeparam>
        /// <param name="deliveryAction">The message callback (delivery action).</param>
        /// <param name="messageFilter">The message filter.</param>
        /// <param name="useStrongReferences">if set to <c>true</c> a strong reference is used,
        /// otherwise a weak reference is used.</param>
        /// <returns>
        /// The subscription token.
        /// Note: It is RECOMMENDED to use a weak reference if you are NOT explicitly Unsubscribing otherwise.
        /// If you plan to Unsubscribe when done, you should use a strong reference to avoid the subscription
        /// being Garbage Collected.
        /// </returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, bool useStrongReferences)
          where TMessage : class, ITinyMessage;

        /// <summary>
        /// Subscribes to a message of the specified type.
        /// </summary>
        /// <typeparam name="TMessage">The type of message to subscribe to.</typeparam>
        /// <param name="deliveryAction">The message callback (delivery action).</param>
        /// <param name="messageFilter">The message filter.</param>
        /// <param name="useStrongReferences">if set to <c>true</c> a strong reference is used,
        /// otherwise a weak reference is used.</param>
        /// <param name="proxy">The message proxy.</param>
        /// <returns>
        /// The subscription token.
        /// Note: It is RECOMMENDED to use a weak reference if you are NOT explicitly Unsubscribing otherwise.
        /// If you plan to Unsubscribe when done, you should use a strong reference to avoid the subscription
        /// being Garbage Collected.
        /// </returns>
        TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, bool useStrongReferences, ITinyMessageProxy proxy)
          where TMessage : class, ITinyMessage;

        /// <summary>
        /// Unsubscribes from messages using the specified subscription token.
        /// </summary>
        /// <typeparam name="TMessage">The type of message that was subscribed to.</typeparam>
        /// <param name="subscriptionToken">The subscription token.</param>
        void Unsubscribe<TMessage>(TinyMessageSubscriptionToken subscriptionToken)
          where TMessage : class, ITinyMessage;

        /// <summary>
        /// Publishes the specified message to all subscribers.
        /// </summary>
        /// <typeparam name="TMessage">The type of message being sent.</typeparam>
        /// <param name="message">The message to send.</param>
        void Publish<TMessage>(TMessage message)
          where TMessage : class, ITinyMessage;

        /// <summary>
        /// Publishes the specified message to all subscribers asynchronously.
        /// </summary>
        /// <typeparam name="TMessage">The type of message being sent.</typeparam>
        /// <param name="message">The message to send.</param>
        void PublishAsync<TMessage>(TMessage message)
          where TMessage : class, ITinyMessage;

        /// <summary>
        /// Publishes the specified message to all subscribers asynchronously.
        /// </summary>
        /// <typeparam name="TMessage">The type of message being sent.</typeparam>
        /// <param name="message">The message to send.</param>
        /// <param name="callback">The method to execute once publishing is complete.</param>
        void PublishAsync<TMessage>(TMessage message, AsyncCallback callback)
          where TMessage : class, ITinyMessage;
    }
}
