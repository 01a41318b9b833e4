/*
 * Holds a fixed set of device system capabilities, supplied once through the constructor and
 * exposed only as read-only properties.
 */
namespace Dalledor.Onvif.Device.Future
{
    /// <summary>
    /// Класс описывает системные возможности устройства
    /// </summary>
    public class SystemCapabilities
    {
        /// <summary>
        /// Each argument is stored in its matching property without any checks, so callers must
        /// pass all fifteen values in this exact positional order; swapping two booleans would not
        /// cause a compile error.
        /// </summary>
        public SystemCapabilities(bool discoveryResolve, bool discoveryBye, bool remoteDiscovery, bool systemBackup, bool systemLogging, bool firmwareUpgrade, bool httpFirmwareUpgrade, bool httpSystemBackup, bool httpSystemLogging, bool httpSupportInformation, bool storageConfiguration, int maxStorageConfigurations, int geoLocationEntries, string? autoGeo, string? storageTypesSupported)
        {
            DiscoveryResolve = discoveryResolve;
            DiscoveryBye = discoveryBye;
            RemoteDiscovery = remoteDiscovery;
            SystemBackup = systemBackup;
            SystemLogging = systemLogging;
            FirmwareUpgrade = firmwareUpgrade;
            HttpFirmwareUpgrade = httpFirmwareUpgrade;
            HttpSystemBackup = httpSystemBackup;
            HttpSystemLogging = httpSystemLogging;
            HttpSupportInformation = httpSupportInformation;
            StorageConfiguration = storageConfiguration;
            MaxStorageConfigurations = maxStorageConfigurations;
            GeoLocationEntries = geoLocationEntries;
            AutoGeo = autoGeo;
            StorageTypesSupported = storageTypesSupported;
        }

        /// <summary>
        /// Get-only properties can only be assigned in the constructor, so an instance cannot
        /// change after it is created.
        /// </summary>
        public bool DiscoveryResolve { get; }
        public bool DiscoveryBye { get; }
        public bool RemoteDiscovery { get; }
        public bool SystemBackup { get; }
        public bool SystemLogging { get; }
        public bool FirmwareUpgrade { get; }
        public bool HttpFirmwareUpgrade { get; }
        public bool HttpSystemBackup { get; }
        public bool HttpSystemLogging { get; }
        public bool HttpSupportInformation { get; }
        public bool StorageConfiguration { get; }
        /// <summary>
        /// These integers are kept exactly as given; zero or negative values are not rejected.
        /// </summary>
        public int MaxStorageConfigurations { get; }
        public int GeoLocationEntries { get; }
        /// <summary>
        /// Either string may be null, and this class never parses its content.
        /// </summary>
        public string? AutoGeo { get; }
        public string? StorageTypesSupported { get; }
    }
}
