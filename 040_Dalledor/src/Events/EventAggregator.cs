/*
 * Keeps one shared event object per event type. The injected factory creates each one the first
 * time it is requested, and the parameterless constructor uses the Activator-based factory
 * instead.
 */
using System;
using System.Collections.Concurrent;
using Dalledor;

namespace Dalledor.Events
{
	public class EventAggregator : IEventAggregator
    {
		private readonly IEventFactory _eventFactory;
		private readonly Func<Type, EventRoot> _factoryMethod;
		private readonly ConcurrentDictionary<Type, EventRoot> _events = new ConcurrentDictionary<Type, EventRoot>();

		public EventAggregator(IEventFactory eventFactory)
        {
            Verify.Argument.IsNotNull(eventFactory, nameof(eventFactory));
            _eventFactory = eventFactory;
            // The method-group delegate is created once here, so GetEvent does not allocate a new
            // delegate on every call.
            _factoryMethod = _eventFactory.CreateEvent;
        }

        public EventAggregator() : this(new ActivatorEventFactory())
        {
        }

        public T GetEvent<T>() where T : EventRoot
        {
            var type = typeof(T);
            // Under a race GetOrAdd may call the factory more than once, but only one instance is
            // stored, and every caller gets that one.
            return (T)_events.GetOrAdd(type, _factoryMethod);
        }
    }
}
