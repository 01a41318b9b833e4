/*
 * Persistence backend for configuration: read and write capability flags, a per-type support
 * check, and Serialize and Deserialize exchanging a name-to-Section dictionary.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.Systems.Config {
    public interface IConfigurationStorage {
        event EventHandler ConfigurationUpdated;

        Boolean CanRead { get; }
        Boolean CanWrite { get; }

        Boolean SupportsSerialization(Type type);

        void Serialize(Configuration configuration, Dictionary<String, Section> sections);
        Dictionary<String, Section> Deserialize(Configuration configuration);
    }
}
