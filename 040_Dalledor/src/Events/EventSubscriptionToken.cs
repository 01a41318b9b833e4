using System;
using System.Threading;

namespace Dalledor.Events
{
    using Dalledor.Framework;

    /// <summary>
    /// A default implementation of <see cref="IEventSubscriptionToken"/> that
    /// represents a subscription that can be uninterested when disposed.
    /// </summary>
    internal sealed class EventSubscriptionToken : IEventSubscriptionToken
    {
        /// <summary>
        /// Keeps the object that links to subscribers reachable while subscribed. It is cleared on
        /// Dispose.
        /// </summary>
        private object _references;
        /// <summary>
        /// An int rather than a bool because Interlocked.Exchange needs one. 1 means subscribed, 0
        /// means unsubscribed.
        /// </summary>
        private int _isSubscribed;

        /// <summary>
        /// Initializes an instance of the <see cref="EventSubscriptionToken"/> class
        /// with the specified subscriber and references.
        /// </summary>
        /// <param name="subscription">The subscription. This can be an instance of <see cref="IEventSubscription"/>
        /// or <see cref="IEventSubscription{T}"/>.</param>
        /// <param name="references">The object that has links to subscribers.</param>
        public EventSubscriptionToken([NotNull] object subscription, [NotNull] object references)
        {
            Subscription = subscription;
            _references = references;
            _isSubscribed = 1;
        }

        /// <summary>
        /// Gets an instance of <see cref="IEventSubscription"/> or <see cref="IEventSubscription{T}"/>.
        /// </summary>
        [NotNull] public object Subscription { get; }

        /// <summary>
        /// Invokes when this subscription removed from the subscription list.
        /// </summary>
        public event EventHandler Unsubscribed;

        /// <summary>
        /// Raises the <see cref="Unsubscribed" /> event.
        /// </summary>
        private void OnUnsubscribed()
        {
            Unsubscribed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Gets whether this token represents an active subscription.
        /// </summary>
        public bool IsSubscribed => _isSubscribed == 1;

        /// <summary>
        /// Disposes the subscription token and releases references.
        /// </summary>
        public void Dispose()
        {
            // Update the subscription state from "Subscribed" to "Unsubscribed" only once.
            if (Interlocked.Exchange(ref _isSubscribed, 0) != 1) 
                return;
            
            // Only the first Dispose reaches this point, so references are released and
            // Unsubscribed is raised at most once, even with concurrent calls.
            _references = null;
            OnUnsubscribed();
        }
    }
}
