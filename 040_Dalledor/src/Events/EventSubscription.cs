using System;

namespace Dalledor.Events
{
    using Dalledor.Framework;

    /// <summary>
    /// Represents a subscription of particualar type to an <see cref="EventBase{T, V}"/>.
    /// </summary>
    internal class EventSubscription<T, V> : IEventSubscription<T>
    {
        /// <summary>
        /// Delegates are reached through IDelegateReference, whose Target may be null. Every read
        /// below treats null as a collected delegate.
        /// </summary>
        private readonly IDelegateReference<Action<V>> _handler;
        private readonly IDelegateReference<Converter<T, V>> _converter;
        /// <summary>
        /// A null filter reference means every payload is accepted. A filter reference whose Target
        /// is null makes the subscription report GarbageCollected.
        /// </summary>
        private readonly IDelegateReference<Predicate<T>> _filter;

        /// <summary>
        /// Initializes an instance of the <see cref="EventSubscription"/> class.
        /// </summary>
        public EventSubscription([NotNull] IEventDispatcher eventDispatcher,
                                 [NotNull] IDelegateReference<Action<V>> handler,
                                 [NotNull] IDelegateReference<Converter<T, V>> converter,
                                 [CanBeNull] IDelegateReference<Predicate<T>> filter)
        {
            Verify.Argument.IsNotNull(eventDispatcher, "eventDispatcher");
            Verify.Argument.IsNotNull(converter, "converter");
            Verify.Argument.IsNotNull(handler, "handler");

            EventDispatcher = eventDispatcher;

            _handler = handler;
            _converter = converter;
            _filter = filter;
        }

        /// <summary>
        /// Gets an event dispatcher.
        /// </summary>
        [NotNull] private IEventDispatcher EventDispatcher { get; }

        /// <summary>
        /// Gets the event handler.
        /// </summary>
        [CanBeNull] private Action<V> Handler => _handler.Target;

        /// <summary>
        /// Gets the filter.
        /// </summary>
        [CanBeNull] private Predicate<T> Filter => _filter?.Target;

        /// <summary>
        /// Gets the converter.
        /// </summary>
        [CanBeNull] private Converter<T, V> Converter => _converter.Target;

        /// <summary>
        /// Checks whether the subscription has filter.
        /// </summary>
        private bool HasFilter => _filter != null;

        /// <summary>
        /// Checks whether the subscription accepts the specified payload.
        /// </summary>
        private GetEventHandlerInvokerResult CheckFilter(T payload)
        {
            // Tests the reference itself, not its Target, so "no filter" stays distinct from
            // "filter gone".
            if (HasFilter == false)
                return GetEventHandlerInvokerResult.Success;

            // Target is read once into a local, so the null check and the call use the same
            // delegate.
            Predicate<T> filter = Filter;
            
            if (filter == null)
                return GetEventHandlerInvokerResult.GarbageCollected;

            // Check whether the filter passed
            return filter(payload) ? GetEventHandlerInvokerResult.Success : GetEventHandlerInvokerResult.Rejected;
        }

        /// <summary>
        /// Checks whether the subscription accepts the specified payload
        /// and tries to get the converter and the handler.
        /// </summary>
        private GetEventHandlerInvokerResult TryGetAction(T payload, out Converter<T, V> converter,
            out Action<V> handler)
        {
            // The filter runs first. A rejected payload reports Rejected even when the converter
            // or handler is already gone.
            GetEventHandlerInvokerResult result = CheckFilter(payload);

            if (result == GetEventHandlerInvokerResult.Success)
            {
                // The converter is resolved before the handler. If it is gone, the handler is not
                // read at all. The out values are meaningful only on Success.
                converter = Converter;
                if (converter == null)
                {
                    result = GetEventHandlerInvokerResult.GarbageCollected;
                    handler = null;
                }
                else
                {
                    handler = Handler;
                    if (handler == null)
                        result = GetEventHandlerInvokerResult.GarbageCollected;
                }
            }
            else
            {
                converter = null;
                handler = null;
            }

            return result;
        }
        
        /// <summary>
        /// Tries to get an event handler invoker for the specified payload.
        /// </summary>
        /// <param name="payload">An event payload.</param>
        /// <param name="eventHandlerInvoker">The event handler invoker. <see langword="null" /> in case of failure.</param>
        public GetEventHandlerInvokerResult GetEventHandlerInvoker(T payload,
                                                                               out IEventHandlerInvoker<T>
                                                                                    eventHandlerInvoker)
        {
            Converter<T, V> converter;
            Action<V> handler;
            // The resolved delegates are handed to the invoker, which holds them strongly until it
            // runs.
            GetEventHandlerInvokerResult result = TryGetAction(payload, out converter, out handler);
            // An invoker is created only on Success. Callers must check the result before using
            // the out value.
            eventHandlerInvoker = result == GetEventHandlerInvokerResult.Success
                                      ? new EventHandlerInvoker<T, V>(EventDispatcher, converter, handler)
                                      : null;
            return result;
        }
    }

    /// <summary>
    /// Represents a subscription of particualar type to an <see cref="EventBase{T}"/>.
    /// </summary>
    /// <typeparam name="T">The type of event data.</typeparam>
    internal class EventSubscription<T> : IEventSubscription<T>
    {
        /// <summary>
        /// A null filter reference means every payload is accepted. A filter whose Target is null
        /// yields GarbageCollected.
        /// </summary>
        private readonly IDelegateReference<Action<T>> _handler;
        private readonly IDelegateReference<Predicate<T>> _filter;

        /// <summary>
        /// Initializes an instance of the <see cref="EventSubscription"/> class.
        /// </summary>
        public EventSubscription([NotNull] IEventDispatcher eventDispatcher,
                                 [NotNull] IDelegateReference<Action<T>> handler,
                                 [CanBeNull] IDelegateReference<Predicate<T>> filter)
        {
            Verify.Argument.IsNotNull(eventDispatcher, "eventDispatcher");
            Verify.Argument.IsNotNull(handler, "handler");

            EventDispatcher = eventDispatcher;
            _handler = handler;
            _filter = filter;
        }

        /// <summary>
        /// gets an event dispatcher.
        /// </summary>
        [NotNull] private IEventDispatcher EventDispatcher { get; }

        /// <summary>
        /// Gets the event handler.
        /// </summary>
        [CanBeNull] private Action<T> Handler => _handler.Target;

        /// <summary>
        /// Gets the filter.
        /// </summary>
        [CanBeNull] private Predicate<T> Filter => _filter?.Target;

        /// <summary>
        /// Checks whether the subscription has filter.
        /// </summary>
        private bool HasFilter => _filter != null;

        /// <summary>
        /// Checks whether the subscription accepts the specified payload.
        /// </summary>
        private GetEventHandlerInvokerResult CheckFilter(T payload)
        {
            if (HasFilter == false)
                return GetEventHandlerInvokerResult.Success;

            // Target is read once into a local, so the null check and the call use the same
            // delegate.
            Predicate<T> filter = Filter;

            if (filter == null)
                return GetEventHandlerInvokerResult.GarbageCollected;

            return filter(payload) ? GetEventHandlerInvokerResult.Success : GetEventHandlerInvokerResult.Rejected;
        }

        /// <summary>
        /// Checks whether the subscription accepts the specified payload
        /// and tries to get the handler.
        /// </summary>
        private GetEventHandlerInvokerResult TryGetAction(T payload,
            out Action<T> handler)
        {
            // The filter runs first, so a rejected payload reports Rejected even when the handler
            // is gone.
            GetEventHandlerInvokerResult result = CheckFilter(payload);

            if (result == GetEventHandlerInvokerResult.Success)
            {
                handler = Handler;
                if (handler == null)
                    result = GetEventHandlerInvokerResult.GarbageCollected;
            }
            else
            {
                handler = null;
            }

            return result;
        }

        /// <summary>
        /// Tries to get an event handler invoker for the specified payload.
        /// </summary>
        /// <param name="payload">An event payload.</param>
        /// <param name="eventHandlerInvoker">The event handler invoker. <see langword="null" /> in case of failure.</param>
        public GetEventHandlerInvokerResult GetEventHandlerInvoker(T payload, out IEventHandlerInvoker<T> eventHandlerInvoker)
        {
            Action<T> handler;
            GetEventHandlerInvokerResult result = TryGetAction(payload, out handler);
            eventHandlerInvoker = result == GetEventHandlerInvokerResult.Success
                                      ? new EventHandlerInvoker<T>(EventDispatcher, handler)
                                      : null;
            return result;
        }
    }

    /// <summary>
    /// The default event subscription
    /// </summary>
    internal sealed class EventSubscription : IEventSubscription
    {
        /// <summary>
        /// There is no filter or converter, so only the handler's liveness decides the result.
        /// </summary>
        private readonly IDelegateReference<Action> _handler;

        /// <summary>
        /// Initializes an instance of the <see cref="EventSubscription"/> class.
        /// </summary>
        public EventSubscription([NotNull] IEventDispatcher eventDispatcher,
                                 [NotNull] IDelegateReference<Action> handler)
        {
            Verify.Argument.IsNotNull(eventDispatcher, "eventDispatcher");
            Verify.Argument.IsNotNull(handler, "handler");

            EventDispatcher = eventDispatcher;
            _handler = handler;
        }

        /// <summary>
        /// Gets an event dispatcher.
        /// </summary>
        private IEventDispatcher EventDispatcher { get; }

        /// <summary>
        /// Gets the event handler.
        /// </summary>
        private Action Handler => _handler.Target;

        /// <summary>
        /// Tries to get an event handler invoker for the specified payload.
        /// </summary>
        /// <param name="eventHandlerInvoker">The event handler invoker. <see langword="null" /> in case of failure.</param>
        public GetEventHandlerInvokerResult GetEventHandlerInvoker(
            out IEventHandlerInvoker eventHandlerInvoker)
        {
            // Target is read once into a local, so the null check and the invoker use the same
            // delegate.
            Action handler = Handler;

            if (handler == null)
            {
                eventHandlerInvoker = null;
                return GetEventHandlerInvokerResult.GarbageCollected;
            }

            eventHandlerInvoker = new EventHandlerInvoker(EventDispatcher, handler);
            return GetEventHandlerInvokerResult.Success;
            
        }
    }
}
