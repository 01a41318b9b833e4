/*
 * Implements storage that keeps nothing: Serialize discards its input, Deserialize returns a new
 * empty dictionary on each call, and the storage reports that it can read and write.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.Systems.Config
{
    public sealed class NullStorage : IConfigurationStorage
    {
        public event EventHandler ConfigurationUpdated;

        private void RaiseConfigurationUpdated()
        {
            if (ConfigurationUpdated != null)
                ConfigurationUpdated(this, EventArgs.Empty);
        }

        public void Serialize(Configuration configuration, Dictionary<string, Section> sections)
        {
        }

        public Dictionary<string, Section> Deserialize(Configuration configuration)
        {
            return new Dictionary<string, Section>();
        }

        public Boolean CanRead { get { return true; } }

        public Boolean CanWrite { get { return true; } }

        /// <summary>
        /// Returns true for every type, null included.
        /// </summary>
        public Boolean SupportsSerialization(Type type) { return true; }
    }
}
