/*
 * The data migration service's display name and its all-lowercase service name.
 */
namespace CarControl.Microservices.DataMigration
{
    public static class DataMigrationServiceConstants
    {
        public const string DisplayName = "Automarshal.DataMigration.Service";
        public const string Name = "automarshal.datamigration.service";
    }
}
