/*
 * Command-line switches for the data migration service.
 */
namespace CarControl.Microservices.DataMigration
{
    /// <summary>
    /// Compare incoming arguments with these lowercase literals.
    /// </summary>
    public static class CmdLineArgsConstants
    {
        public const string Install = "install";
        public const string UnInstall = "uninstall";
        public const string ListenIp = "listenip";
    }
}
