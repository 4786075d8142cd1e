using System;

using BririDex.Shared.Core.Diagnostics;

using TinyIoC;
using TinyMessenger;

namespace BririDex.Shared.Core.Messenger
{
    /// <summary>
    /// Base of the app's messenger messages, sent through the ITinyMessengerHub registered in
    /// TinyIoC.
    /// </summary>
    public abstract class BaseMessage : ITinyMessage
    {
        protected BaseMessage()
        {

        }

        public object Sender { get; set; }

        /// <summary>
        /// Subscribers live as long as the process (background models), so the hub holds them by
        /// strong reference. Returns null when no hub is registered.
        /// </summary>
        public static TinyMessageSubscriptionToken Subscribe<T>(Action<T> deliveryAction, Func<T, bool> messageFilter) where T : BaseMessage
        {
            TinyMessageSubscriptionToken oToken = null;

            ITinyMessengerHub oHub;
            if (TinyIoCContainer.Current.TryResolve<ITinyMessengerHub>(out oHub))
            {
                oToken = oHub.Subscribe<T>(deliveryAction, messageFilter, true);
            }
            else
            {
                Logger.Trace("[BaseMessage:Subscribe] No messenger hub for " + typeof(T).Name);
            }

            return oToken;
        }

        /// <summary>
        /// Delivers the message to its subscribers off the calling thread.
        /// </summary>
        public void PublishAsync()
        {
            ITinyMessengerHub oHub;
            if (TinyIoCContainer.Current.TryResolve<ITinyMessengerHub>(out oHub))
            {
                // The hub publishes by the static type, so the message is passed as its own type.
                PublishAsync(oHub);
            }
            else
            {
                Logger.Trace("[BaseMessage:PublishAsync] No messenger hub for " + GetType().Name);
            }
        }

        protected abstract void PublishAsync(ITinyMessengerHub oHub);
    }
}
