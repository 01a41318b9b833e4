/*
 * Request model that names a migration to stop, with flags for keeping its current step and for
 * marking it cancelled.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace CarControl.Microservices.DataMigration
{
    [DataContract]
    public sealed class MigrationStopModel
    {
        [JsonProperty]
        public string MigrationName { get; set; }

        [JsonProperty]
        public bool SaveCurrentStep { get; set; }

        [JsonProperty]
        public bool IsCancelled { get; set; }
    }
}
