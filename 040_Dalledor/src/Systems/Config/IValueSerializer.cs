/*
 * Per-type serializer hook: wraps objects in an IConfigurationValue proxy, creates objects from a
 * PropertyBag, and initializes object defaults.
 */
using System;

namespace Dalledor.Systems.Config {
    public interface IValueSerializer {
        IConfigurationValue CreateSerializationProxy(Object obj);
        Boolean CanCreateObject { get; }

        Object CreateObject(PropertyBag propertyBag);

        void InitObjectDefaults(Object obj);
    }
}
