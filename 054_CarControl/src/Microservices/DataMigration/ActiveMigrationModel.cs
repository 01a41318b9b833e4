/*
 * Pairs a migration name with the configuration it runs with, as a JSON and data-contract model.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace CarControl.Microservices.DataMigration
{
    [DataContract]
    public sealed class ActiveMigrationModel
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public MigrationConfigurationModel Configuration { get; set; }
    }
}
