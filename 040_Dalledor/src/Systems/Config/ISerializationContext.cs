/*
 * Pairs a Configuration with a Type for serialization work.
 */
using System;

namespace Dalledor.Systems.Config {
    public interface ISerializationContext {
        Configuration Configuration { get; }

        Type Type { get; }
    }
}
