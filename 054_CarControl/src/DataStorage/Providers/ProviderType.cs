/*
 * Lists the four supported database provider kinds.
 */
namespace CarControl.DataStorage.Providers
{
    public enum ProviderType
    {
        SqlServer,
        SqlServerCompact,
        PostgreSql,
        Firebird
    }
}
