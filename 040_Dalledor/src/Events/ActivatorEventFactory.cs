/*
 * Creates an event instance of the requested type through Activator, first rejecting a null type.
 */
using System;
using Dalledor;

namespace Dalledor.Events
{
    internal sealed class ActivatorEventFactory : IEventFactory
    {
        public EventRoot CreateEvent(Type eventType)
        {
            Verify.Argument.IsNotNull(eventType, nameof(eventType));
            // Activator.CreateInstance(Type) needs a public parameterless constructor, and the
            // cast throws if the type does not derive from EventRoot.
            return (EventRoot)Activator.CreateInstance(eventType);
        }
    }
}
