/*
 * Folder names for microservices: a root folder and a data migration subfolder.
 */
namespace CarControl.Microservices
{
    public static class MicroservicePathsConstans
    {
        public const string Root = "services";
        public const string DataMigrationService = "DataMigrationService";
    }
}
