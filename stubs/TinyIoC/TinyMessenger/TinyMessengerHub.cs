// Stand-in for TinyMessenger (TinyIoC's messenger): the hub that delivers published messages to their subscribers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TinyMessenger
{
    /// <summary>
    /// Messenger hub: subscriptions by message type, each with an optional filter and proxy.
    /// A message is delivered to every subscription whose message type it is (or derives from) and whose filter passes.
    /// </summary>
    public sealed class TinyMessengerHub : ITinyMessengerHub
    {
        private readonly object _SubscriptionsPadlock = new object();
        private readonly List<SubscriptionItem> _Subscriptions = new List<SubscriptionItem>();

        #region Subscribe
        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction)
          where TMessage : class, ITinyMessage
        {
            return AddSubscriptionInternal(deliveryAction, m => true, true, DefaultTinyMessageProxy.Instance);
        }

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, ITinyMessageProxy proxy)
          where TMessage : class, ITinyMessage
        {
            return AddSubscriptionInternal(deliveryAction, m => true, true, proxy);
        }

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, bool useStrongReferences)
          where TMessage : class, ITinyMessage
        {
            return AddSubscriptionInternal(deliveryAction, m => true, useStrongReferences, DefaultTinyMessageProxy.Instance);
        }

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, bool useStrongReferences, ITinyMessageProxy proxy)
          where TMessage : class, ITinyMessage
        {
            return AddSubscriptionInternal(deliveryAction, m => true, useStrongReferences, proxy);
        }

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter)
          where TMessage : class, ITinyMessage
        {
            return AddSubscriptionInternal(deliveryAction, messageFilter, true, DefaultTinyMessageProxy.Instance);
        }

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, ITinyMessageProxy proxy)
          where TMessage : class, ITinyMessage
        {
            return AddSubscriptionInternal(deliveryAction, messageFilter, true, proxy);
        }

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, bool useStrongReferences)
          where TMessage : class, ITinyMessage
        {
            return AddSubscriptionInternal(deliveryAction, messageFilter, useStrongReferences, DefaultTinyMessageProxy.Instance);
        }

        public TinyMessageSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, bool useStrongReferences, ITinyMessageProxy proxy)
          where TMessage : class, ITinyMessage
        {
            return AddSubscriptionInternal(deliveryAction, messageFilter, useStrongReferences, proxy);
        }

        /// <summary>
        /// No argument is checked in this stub: a null action, filter or proxy is stored as given
        /// and fails only later, when a message is published, while TinyMessenger throws
        /// ArgumentNullException when subscribing.
        /// </summary>
        private TinyMessageSubscriptionToken AddSubscriptionInternal<TMessage>(Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter, bool strongReference, ITinyMessageProxy proxy)
          where TMessage : class, ITinyMessage
        {
            var subscriptionToken = new TinyMessageSubscriptionToken();

            ITinyMessageSubscription subscription;
            if (strongReference)
                subscription = new StrongTinyMessageSubscription<TMessage>(subscriptionToken, deliveryAction, messageFilter);
            else
                subscription = new WeakTinyMessageSubscription<TMessage>(subscriptionToken, deliveryAction, messageFilter);

            lock (_SubscriptionsPadlock)
            {
                _Subscriptions.Add(new SubscriptionItem(proxy, subscription));
            }

            return subscriptionToken;
        }
        #endregion

        #region Unsubscribe
        public void Unsubscribe<TMessage>(TinyMessageSubscriptionToken subscriptionToken)
          where TMessage : class, ITinyMessage
        {
            lock (_SubscriptionsPadlock)
            {
                _Subscriptions.RemoveAll(sub => ReferenceEquals(sub.Subscription.SubscriptionToken, subscriptionToken));
            }
        }
        #endregion

        #region Publish
        /// <summary>
        /// In this stub a null message is delivered to no one and raises nothing, because no
        /// subscription accepts it, while TinyMessenger throws ArgumentNullException.
        /// </summary>
        public void Publish<TMessage>(TMessage message)
          where TMessage : class, ITinyMessage
        {
            List<SubscriptionItem> currentlySubscribed;
            lock (_SubscriptionsPadlock)
            {
                currentlySubscribed = _Subscriptions.Where(sub => sub.Subscription.ShouldAttemptDelivery(message)).ToList();
            }

            foreach (var sub in currentlySubscribed)
            {
                try
                {
                    sub.Proxy.Deliver(message, sub.Subscription);
                }
                catch (Exception)
                {
                    // As TinyMessenger: a failing subscriber does not stop delivery to the others.
                }
            }
        }

        public void PublishAsync<TMessage>(TMessage message)
          where TMessage : class, ITinyMessage
        {
            PublishAsync(message, null);
        }

        public void PublishAsync<TMessage>(TMessage message, AsyncCallback callback)
          where TMessage : class, ITinyMessage
        {
            var publishTask = Task.Run(() => Publish(message));
            if (callback != null)
                publishTask.ContinueWith(t => callback(t));
        }
        #endregion

        #region Subscriptions
        private sealed class SubscriptionItem
        {
            public ITinyMessageProxy Proxy { get; }
            public ITinyMessageSubscription Subscription { get; }

            public SubscriptionItem(ITinyMessageProxy proxy, ITinyMessageSubscription subscription)
            {
                Proxy = proxy;
                Subscription = subscription;
            }
        }

        /// <summary>Delivers straight to the subscription, on the publishing thread.</summary>
        private sealed class DefaultTinyMessageProxy : ITinyMessageProxy
        {
            public static readonly DefaultTinyMessageProxy Instance = new DefaultTinyMessageProxy();

            public void Deliver(ITinyMessage message, ITinyMessageSubscription subscription)
            {
                subscription.Deliver(message);
            }
        }

        /// <summary>Holds the action and filter, so the subscription lives until unsubscribed.</summary>
        private sealed class StrongTinyMessageSubscription<TMessage> : ITinyMessageSubscription
          where TMessage : class, ITinyMessage
        {
            private readonly Action<TMessage> _DeliveryAction;
            private readonly Func<TMessage, bool> _MessageFilter;

            public TinyMessageSubscriptionToken SubscriptionToken { get; }

            public StrongTinyMessageSubscription(TinyMessageSubscriptionToken subscriptionToken, Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter)
            {
                SubscriptionToken = subscriptionToken;
                _DeliveryAction = deliveryAction;
                _MessageFilter = messageFilter;
            }

            public bool ShouldAttemptDelivery(ITinyMessage message)
            {
                return message is TMessage && _MessageFilter((TMessage)message);
            }

            public void Deliver(ITinyMessage message)
            {
                _DeliveryAction((TMessage)message);
            }
        }

        /// <summary>Holds the action and filter by weak references: once they are collected, nothing is delivered.</summary>
        private sealed class WeakTinyMessageSubscription<TMessage> : ITinyMessageSubscription
          where TMessage : class, ITinyMessage
        {
            private readonly WeakReference _DeliveryAction;
            private readonly WeakReference _MessageFilter;

            public TinyMessageSubscriptionToken SubscriptionToken { get; }

            public WeakTinyMessageSubscription(TinyMessageSubscriptionToken subscriptionToken, Action<TMessage> deliveryAction, Func<TMessage, bool> messageFilter)
            {
                SubscriptionToken = subscriptionToken;
                _DeliveryAction = new WeakReference(deliveryAction);
                _MessageFilter = new WeakReference(messageFilter);
            }

            public bool ShouldAttemptDelivery(ITinyMessage message)
            {
                var filter = _MessageFilter.Target as Func<TMessage, bool>;
                return message is TMessage && _DeliveryAction.IsAlive && filter != null && filter((TMessage)message);
            }

            public void Deliver(ITinyMessage message)
            {
                (_DeliveryAction.Target as Action<TMessage>)?.Invoke((TMessage)message);
            }
        }
        #endregion
    }
}
