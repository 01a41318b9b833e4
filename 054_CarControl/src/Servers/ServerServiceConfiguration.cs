/*
 * Persists one Guid setting as parameter ServerGuid with attribute Value, under a fixed
 * configuration name.
 */
using System;
using Dalledor.Storage;
using Dalledor.AppServices;
using Dalledor;
using Dalledor.Localization;

namespace CarControl.Servers
{
    public sealed class ServerServiceConfiguration : ISerializableConfiguration
    {
        private static readonly Guid DefaultGuid = Guid.Empty;

        public Guid Guid { get; set; }

        [NotNull]
        public ConfigurationName Name { get; } = new ConfigurationName("CoreModules", nameof(ServerServiceConfiguration));

        public ServerServiceConfiguration()
        {
            SetDefaults();
        }

        public void Save(IObjectStorageWriter writer)
        {
            writer.WriteParameter("ServerGuid", "Value", Guid);
        }

        public void Load(IObjectStorageReader reader)
        {
            // A missing parameter falls back to DefaultGuid, the same value that SetDefaults and
            // the constructor assign, so a fresh configuration and one loaded from empty storage
            // match.
            Guid = reader.TryReadParameter("ServerGuid", "Value", DefaultGuid);
        }

        public void SetDefaults()
        {
            Guid = DefaultGuid;
        }
    }
}
