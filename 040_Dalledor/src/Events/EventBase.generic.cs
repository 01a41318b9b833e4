/*
 * Generic version of the payload-free event: each publish carries a T payload, and a subscription
 * can also hold a filter predicate and a converter that turns T into the handler's type V. Every
 * Subscribe overload wraps the handler, filter and converter with DelegateReference.Create under
 * one shared keep-alive flag. It stores the subscription under the list lock and returns a token
 * whose Unsubscribed event removes that entry again. Publishing checks the principal and gives the
 * payload to each subscription to get an invoker. It drops the entries that report stale, then
 * calls the collected invokers with the payload after the lock is released.
 */
using Dalledor;
using Dalledor.Framework;
using System;
using System.Collections.Generic;

namespace Dalledor.Events
{
    public abstract class EventBase<T> : EventRoot
    {
        /// <summary>
        /// The list is locked on itself by OnUnsubscribed, SubscribeCore and PublishCore, and is
        /// never read or changed without that lock.
        /// </summary>
        private readonly List<IEventSubscription<T>> _subscriptions;

        protected EventBase(IPublishPrincipal publishPrincipal) : base(publishPrincipal)
        {
            _subscriptions = new List<IEventSubscription<T>>();
        }

        protected EventBase() : this(PublishPrincipal.AllowAll)
        {
        }

        private void OnUnsubscribed(Object? sender, EventArgs e)
        {
            // The sender is the token made in SubscribeCore, the only place this handler is
            // attached.
            var token = (EventSubscriptionToken)sender!;
            lock (_subscriptions)
            {
                // After this, another Unsubscribed raise from the same token no longer reaches
                // this method.
                token.Unsubscribed -= OnUnsubscribed;
                var remove = token.Subscription;
                for (var i = 0; i < _subscriptions.Count; i++)
                {
                    // This is reference equality, and the loop stops at the first hit, so only the
                    // token's own subscription is removed.
                    if (remove == _subscriptions[i])
                    {
                        _subscriptions.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A null filter stays null instead of being wrapped, so the subscription gets no filter
        /// reference at all.
        /// </summary>
        private static IEventSubscription<T> CreateSubscription(IEventDispatcher eventDispatcher, Action<T> handler, Predicate<T>? filter,
            bool keepSubscriberRefrenceAlive)
        {
            return new EventSubscription<T>(eventDispatcher,
                DelegateReference.Create(handler, keepSubscriberRefrenceAlive),
                filter != null ? DelegateReference.Create(filter, keepSubscriberRefrenceAlive) : null);
        }

        private static IEventSubscription<T> CreateSubscription<V>(IEventDispatcher eventDispatcher, Converter<T, V> converter,
            Action<V> handle, Predicate<T>? filter, bool keepSubscriberRefrenceAlive)
        {
            // The handler, converter and filter all get the same keep-alive flag.
            return new EventSubscription<T, V>(eventDispatcher,
                DelegateReference.Create(handle, keepSubscriberRefrenceAlive),
                DelegateReference.Create(converter, keepSubscriberRefrenceAlive),
                filter != null ? DelegateReference.Create(filter, keepSubscriberRefrenceAlive) : null);
        }

        /// <summary>
        /// The delegates passed as references are stored on the token. When no filter was given,
        /// the array still holds a null entry in its place.
        /// </summary>
        private IEventSubscriptionToken SubscribeCore(IEventSubscription<T> subscription, params Object[] references)
        {
            var token = new EventSubscriptionToken(subscription, references);
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
                // The handler is attached inside the same lock that OnUnsubscribed takes, so
                // removal cannot run before the subscription is in the list.
                token.Unsubscribed += OnUnsubscribed;
            }
            return token;
        }

        public IEventSubscriptionToken Subscribe(Action<T> handler, Predicate<T>? filter = null, bool keepSubscriberRefrenceAlive = false)
        {
            Verify.Argument.IsNotNull(handler, nameof(handler));
            var subscription = CreateSubscription(EventDispatcher.ExecuteOnPublisherThread, handler, filter, keepSubscriberRefrenceAlive);
            return SubscribeCore(subscription, handler, filter);
        }

        public IEventSubscriptionToken Subscribe(IEventDispatcher eventDispatcher, Action<T> handler, Predicate<T>? filter = null, bool keepSubscriberRefrenceAlive = false)
        {
            Verify.Argument.IsNotNull(eventDispatcher, nameof(eventDispatcher));
            Verify.Argument.IsNotNull(handler, nameof(handler));
            var subscription = CreateSubscription(eventDispatcher, handler, filter, keepSubscriberRefrenceAlive);
            return SubscribeCore(subscription, handler, filter);
        }

        /// <summary>
        /// V is inferred from both the converter's output and the handler's parameter, so the two
        /// must agree at compile time.
        /// </summary>
        public IEventSubscriptionToken Subscribe<V>(Converter<T, V> converter,  Action<V> handler, Predicate<T>? filter = null, bool keepSubscriberRefrenceAlive = false)
        {
            Verify.Argument.IsNotNull(handler, nameof(handler));
            var subscription = CreateSubscription(EventDispatcher.ExecuteOnPublisherThread, converter, handler, filter, keepSubscriberRefrenceAlive);
            return SubscribeCore(subscription, converter, handler, filter);
        }

        public IEventSubscriptionToken Subscribe<V>(IEventDispatcher eventDispatcher, Converter<T, V> converter, Action<V> handler, Predicate<T>? filter = null, bool keepSubscriberRefrenceAlive = false)
        {
            Verify.Argument.IsNotNull(eventDispatcher, nameof(eventDispatcher));
            Verify.Argument.IsNotNull(handler, nameof(handler));
            var subscription = CreateSubscription(eventDispatcher, converter, handler, filter, keepSubscriberRefrenceAlive);
            return SubscribeCore(subscription, converter, handler, filter);
        }

        public virtual void Publish(T payload, IPublishIdentity identity)
        {
            Verify.Argument.IsNotNull(identity, nameof(identity));
            // A refused identity throws before delivery starts, so no subscriber sees the payload.
            Verify.State.IsTrue(Principal.CanPublish(identity), "You don't have enough rights to publish this event.");
            PublishCore(payload);
        }

        public virtual void Publish(T payload)
        {
            // Without an identity the principal is asked about PublishIdentity.Any, so a principal
            // that refuses it makes this overload always throw.
            Verify.State.IsTrue(Principal.CanPublish(PublishIdentity.Any), "You don't have enough rights to publish this event.");
            PublishCore(payload);
        }

        /// <summary>
        /// This method performs no rights check; the public Publish overloads do that before
        /// calling it.
        /// </summary>
        protected void PublishCore(T payload)
        {
            List<IEventHandlerInvoker<T>>? invokables = null;
            lock (_subscriptions)
            {
                // With no subscriptions the method returns before any list is allocated.
                if (_subscriptions.Count == 0)
                    return;
                // The loop walks backwards so removing a stale entry does not shift indices still
                // to be visited.
                for (var i = _subscriptions.Count - 1; i >= 0; --i)
                {
                    // Each subscription decides from the payload whether it yields an invoker
                    // (Success), declines (Skip) or reports itself stale, in which case it is
                    // removed right here.
                    switch (_subscriptions[i].GetEventHandlerInvoker(payload, out var invoker))
                    {
                        case GetEventHandlerInvokerResult.StaleReference:
                            _subscriptions.RemoveAt(i);
                            break;
                        case GetEventHandlerInvokerResult.Skip:
                            break;
                        case GetEventHandlerInvokerResult.Success:
                            // The list is allocated on the first success and sized to the entries
                            // left from this index down. For example, a first success at index 2
                            // reserves 3 slots.
                            invokables ??= new List<IEventHandlerInvoker<T>>(i + 1);
                            invokables.Add(invoker!);
                            break;
                    }
                }
            }
            if (invokables != null)
            {
                // The list was filled newest first, so walking backwards invokes handlers in
                // subscription order. They run outside the lock, all with the same payload
                // instance.
                for (var i = invokables.Count - 1; i >= 0; --i)
                {
                    invokables[i].Invoke(payload);
                }
            }
        }
    }
}
