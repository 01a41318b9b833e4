/*
 * Stores subscriptions whose handlers take no arguments, and calls them on publish after the
 * event's principal approves the publishing identity. Subscribe wraps the handler with
 * DelegateReference.Create and the keep-alive flag, adds the subscription under the list lock and
 * returns a token. When that token raises Unsubscribed, the entry is removed. Publishing collects
 * invokers from the subscriptions while holding the same lock and drops any entry that reports a
 * stale reference. It then calls the collected invokers after the lock is released.
 */
using Dalledor;
using Dalledor.Framework;
using System;
using System.Collections.Generic;

namespace Dalledor.Events
{
    public abstract class EventBase : EventRoot
    {
        /// <summary>
        /// The list is locked on itself: OnUnsubscribed, SubscribeCore and PublishCore all take
        /// this lock before touching it.
        /// </summary>
        private readonly List<IEventSubscription> _subscriptions;

        protected EventBase(IPublishPrincipal publishPrincipal) : base(publishPrincipal)
        {
            _subscriptions = new List<IEventSubscription>();
        }

        protected EventBase() : this(PublishPrincipal.AllowAll)
        {
        }

        private void OnUnsubscribed(Object? sender, EventArgs e)
        {
            // The sender is the token created in SubscribeCore, which is the only place this
            // handler is attached.
            var token = (EventSubscriptionToken)sender!;
            lock (_subscriptions)
            {
                // Detaching the handler means a later raise of Unsubscribed from the same token no
                // longer reaches this method.
                token.Unsubscribed -= OnUnsubscribed;
                for (var i = 0; i < _subscriptions.Count; i++)
                {
                    // This is a reference comparison, and only the first match is removed, so each
                    // token takes out just its own entry.
                    if (token.Subscription == _subscriptions[i])
                    {
                        _subscriptions.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        private IEventSubscription CreateSubscription(IEventDispatcher eventDispatcher, Action handler, bool keepSubscriberRefrenceAlive)
        {
            return new EventSubscription(eventDispatcher, DelegateReference.Create(handler, keepSubscriberRefrenceAlive));
        }

        private IEventSubscriptionToken SubscribeCore(IEventSubscription subscription, params Object[] references)
        {
            var token = new EventSubscriptionToken(subscription, references);
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
                // The handler is attached inside the lock, so OnUnsubscribed, which needs the same
                // lock, cannot run between the add and the hookup.
                token.Unsubscribed += OnUnsubscribed;
            }
            return token;
        }

        public IEventSubscriptionToken Subscribe(Action handler, bool keepSubscriberRefrenceAlive = false)
        {
            Verify.Argument.IsNotNull(handler, nameof(handler));
            var subscription = CreateSubscription(EventDispatcher.ExecuteOnPublisherThread, handler, keepSubscriberRefrenceAlive);
            return SubscribeCore(subscription, handler);
        }

        public IEventSubscriptionToken Subscribe(IEventDispatcher eventDispatcher, Action handler, bool keepSubscriberRefrenceAlive = false)
        {
            Verify.Argument.IsNotNull(eventDispatcher, nameof(eventDispatcher));
            Verify.Argument.IsNotNull(handler, nameof(handler));
            var subscription = CreateSubscription(eventDispatcher, handler, keepSubscriberRefrenceAlive);
            return SubscribeCore(subscription, handler);
        }

        public virtual void Publish(IPublishIdentity identity)
        {
            Verify.Argument.IsNotNull(identity, nameof(identity));
            // A refused identity throws before the subscription list is touched, so no handler
            // runs.
            Verify.State.IsTrue(Principal.CanPublish(identity), "You don't have enough rights to publish this event.");
            PublishCore();
        }

        public virtual void Publish()
        {
            // With no identity the check uses PublishIdentity.Any, so a principal that refuses it
            // blocks this overload entirely.
            Verify.State.IsTrue(Principal.CanPublish(PublishIdentity.Any), "You don't have enough rights to publish this event.");
            PublishCore();
        }

        protected void PublishCore()
        {
            List<IEventHandlerInvoker>? invokables = null;
            lock (_subscriptions)
            {
                // Returning early with no subscriptions means the invoker list is never allocated.
                if (_subscriptions.Count == 0)
                    return;
                // The loop walks backwards, so RemoveAt on a stale entry does not shift indices
                // that are still to be visited.
                for (var i = _subscriptions.Count - 1; i >= 0; --i)
                {
                    switch (_subscriptions[i].GetEventHandlerInvoker(out var invoker))
                    {
                        case GetEventHandlerInvokerResult.StaleReference:
                            _subscriptions.RemoveAt(i);
                            break;
                        case GetEventHandlerInvokerResult.Skip:
                            break;
                        case GetEventHandlerInvokerResult.Success:
                            // The list is sized to i + 1, the most entries that can still succeed
                            // from this index down. For example, a first success at index 4 of 5
                            // reserves 5 slots.
                            invokables ??= new List<IEventHandlerInvoker>(i + 1);
                            invokables.Add(invoker!);
                            break;
                    }
                }
            }
            // Handlers run only after the lock is released, so any subscribe or unsubscribe they
            // trigger does not change the list being walked.
            if (invokables != null)
            {
                // Invokers were collected newest first, so walking backwards calls them in
                // subscription order. For example, A, B, C are collected as C, B, A and invoked as
                // A, B, C.
                for (var i = invokables.Count - 1; i >= 0; --i)
                {
                    invokables[i].Invoke();
                }
            }
        }
    }
}
