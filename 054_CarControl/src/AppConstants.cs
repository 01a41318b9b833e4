/*
 * Holds the fixed names of three regions as constants, so any code referring to a region shares
 * one spelling.
 */
namespace CarControl
{
    public static class AppConstants
    {
        public const string CoreModulesRegionName = "CoreModules";
        public const string DataStorageRegionName = "DataStorage";
        public const string VehicleRegistrationLogRegionName = "VehicleRegistrationLog";
    }
}
