/*
 * Describes one migration as a JSON model: source and target provider types, saving batch limits,
 * table-migration options and untyped source and target settings. The constructor sets limits of
 * 5000 and 1000 and creates fresh options that carry their own defaults.
 */
using CarControl.DataMigration.TableMigration;
using CarControl.DataStorage.Providers;
using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization;

namespace CarControl.Microservices.DataMigration
{
    [DataContract]
    public class MigrationConfigurationModel
    {
        [JsonProperty]
        public ProviderType SourceType { get; set; }
        [JsonProperty]
        public ProviderType TargetType { get; set; }
        [JsonProperty]
        public int MaxSavingEntitiesLimit { get; set; }
        [JsonProperty]
        public int MinSavingEntitiesLimit { get; set; }
        [JsonProperty]
        public DataMigrationOptions MigrationOptions { get; set; }
        /// <summary>
        /// Typed as object, so after JSON deserialization this usually holds a JObject; AsModel
        /// turns it into a concrete type.
        /// </summary>
        [JsonProperty]
        public object Source { get; set; }
        [JsonProperty]
        public object Target { get; set; }

        public MigrationConfigurationModel()
        {
            MaxSavingEntitiesLimit = 5000;
            MinSavingEntitiesLimit = 1000;
            MigrationOptions = new DataMigrationOptions();
        }

        /// <summary>
        /// A JObject is converted with ToObject; anything else is cast directly, which throws when
        /// the object is of another type.
        /// </summary>
        public static T AsModel<T>(object obj)
        {
            if (obj is JObject jObj)
            {
                return jObj.ToObject<T>();
            }

            return (T)obj;
        }
    }
}
