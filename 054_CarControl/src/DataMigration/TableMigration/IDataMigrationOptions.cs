/*
 * Settings for a data migration: two cache limits, the table groups to migrate, and a step name.
 */
namespace CarControl.DataMigration.TableMigration
{
    public interface IDataMigrationOptions
    {
        int FetchCacheLimit { get; }

        int EntityCacheLimit { get; }

        TableGroupsMigration TableGroups { get; }

        string MigrationStep { get; }
    }
}
