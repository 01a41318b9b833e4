using System;

namespace Dalledor.Events
{
    using Dalledor.Framework;

    /// <summary>
    /// An <see cref="IEventHandlerInvoker"/> implementation that invokes event handlers
    /// using an <see cref="IEventDispatcher"/>.
    /// </summary>
    internal sealed class EventHandlerInvoker : IEventHandlerInvoker
    {
        /// <summary>
        /// The handler is held as a plain delegate, so it stays reachable until the dispatcher has
        /// run it.
        /// </summary>
        private readonly IEventDispatcher _eventDispatcher;
        private readonly Action _handler;

        /// <summary>
        /// Initializes an instance of the <see cref="EventHandlerInvoker" /> class.
        /// </summary>
        /// <param name="eventDispatcher">The event dispatcher.</param>
        /// <param name="handler">The handler.</param>
        public EventHandlerInvoker(IEventDispatcher eventDispatcher, Action handler)
        {
            Verify.Argument.IsNotNull(eventDispatcher, "eventDispatcher");
            Verify.Argument.IsNotNull(handler, "handler");

            _eventDispatcher = eventDispatcher;
            _handler = handler;
        }

        /// <summary>
        /// Invokes the event handler.
        /// </summary>
        public void Invoke()
        {
            // Execute action using the event dispatcher.
            _eventDispatcher.Execute(_handler);
        }
    }

    /// <summary>
    /// An <see cref="IEventHandlerInvoker{T}"/> implementation that invokes event handlers
    /// using an <see cref="IEventDispatcher"/>.
    /// </summary>
    /// <typeparam name="T">The type of the payload passed to the event handler.</typeparam>
    internal sealed class EventHandlerInvoker<T> : IEventHandlerInvoker<T>
    {
        /// <summary>
        /// The handler is held as a plain delegate, so it stays reachable until the dispatcher has
        /// run it.
        /// </summary>
        private readonly IEventDispatcher _eventDispatcher;
        private readonly Action<T> _handler;

        /// <summary>
        /// Initializes an instance of the <see cref="EventHandlerInvoker" /> class.
        /// </summary>
        /// <param name="eventDispatcher">The event dispatcher.</param>
        /// <param name="handler">The handler.</param>
        public EventHandlerInvoker(IEventDispatcher eventDispatcher, Action<T> handler)
        {
            Verify.Argument.IsNotNull(eventDispatcher, "eventDispatcher");
            Verify.Argument.IsNotNull(handler, "handler");

            _eventDispatcher = eventDispatcher;
            _handler = handler;
        }

        /// <summary>
        /// Invokes the event handler using the specified payload.
        /// </summary>
        public void Invoke(T payload)
        {
            // Execute action using the event dispatcher.
            _eventDispatcher.Execute(_handler, payload);
        }
    }

    /// <summary>
    /// An <see cref="IEventHandlerInvoker{T}"/> implementation that invokes event handlers
    /// using an <see cref="IEventDispatcher"/>.
    /// </summary>
    /// <typeparam name="T">The type of the payload sent by the event.</typeparam>
    /// <typeparam name="TV">The type of the payload sent to the event handler.</typeparam>
    internal sealed class EventHandlerInvoker<T, TV> : IEventHandlerInvoker<T>
    {
        /// <summary>
        /// The converter and handler are held as plain delegates, so both stay reachable until
        /// dispatch.
        /// </summary>
        private readonly IEventDispatcher _eventDispatcher;
        private readonly Converter<T, TV> _converter;
        private readonly Action<TV> _handler;

        /// <summary>
        /// Initializes an instance of the <see cref="EventHandlerInvoker" /> class.
        /// </summary>
        /// <param name="eventDispatcher">The event dispatcher.</param>
        /// <param name="converter">The converter.</param>
        /// <param name="handler">The handler.</param>
        public EventHandlerInvoker(IEventDispatcher eventDispatcher, Converter<T, TV> converter, Action<TV> handler)
        {
            Verify.Argument.IsNotNull(eventDispatcher, "eventDispatcher");
            Verify.Argument.IsNotNull(converter, "converter");
            Verify.Argument.IsNotNull(handler, "handler");

            _eventDispatcher = eventDispatcher;
            _converter = converter;
            _handler = handler;
        }

        /// <summary>
        /// Invokes the event subscription with the specified payload.
        /// </summary>
        public void Invoke(T payload)
        {
            // Conversion runs on the caller's thread before dispatch. A converter exception
            // reaches the caller of Invoke, and only the converted value is passed to the
            // dispatcher.
            TV convertedPayload = _converter(payload);

            // Execute action using the event dispatcher.
            _eventDispatcher.Execute(_handler, convertedPayload);
        }
    }
}
