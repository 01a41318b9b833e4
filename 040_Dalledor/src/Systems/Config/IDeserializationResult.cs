/*
 * Internal pairing of a deserialized Object value with its Type.
 */
using System;

namespace Dalledor.Systems.Config {
    internal interface IDeserializationResult {
        Object Value { get; }
        Type Type { get; }
    }
}
