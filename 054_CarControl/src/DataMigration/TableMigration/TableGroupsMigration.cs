/*
 * Names groups of tables a migration can cover, with a localized string id and an enum-description
 * type converter for display. The five simple groups each take one bit; every composite group ORs
 * its own bit with the groups it includes, so choosing a composite selects those groups as well.
 */
using System.ComponentModel;
using CarControl.DataStorage.UI.Converters;
using Dalledor.Localization;

namespace CarControl.DataMigration.TableMigration
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    [LocalizationScope("Automarshal.DataStorage.AdvancedOptionsView.TableGroupsMigration")]
    public enum TableGroupsMigration
    {
        [StringId("None")]
        None = 0,

        [StringId("Users")]
        Users = 1,

        [StringId("Images")]
        Images = 2,

        [StringId("VehicleTypes")]
        VehicleTypes = 1 << 2,

        [StringId("VideoChannels")]
        VideoChannels = 1 << 3,

        [StringId("DataDirectories")]
        DataDirectories = 1 << 4,

        /// <summary>
        /// Worked value: bit 32 plus Users 1, Images 2 and VehicleTypes 4 gives 39, so a test for
        /// the Images bit also succeeds on VehicleDatabases.
        /// </summary>
        [StringId("VehicleDatabases")]
        VehicleDatabases = (1 << 5) | Users | Images | VehicleTypes,

        [StringId("VehicleDrivers")]
        VehicleDrivers = (1 << 6) | VehicleDatabases,

        [StringId("Territories")]
        Territories = (1 << 7) | VehicleTypes | VideoChannels,

        [StringId("VehicleRegistrationLog")]
        VehicleRegistrationLog = (1 << 8) | Users | VehicleTypes | VideoChannels,

        /// <summary>
        /// Overlapping parts merge under OR: 512 | 39 | 269 gives 815, with Users and VehicleTypes
        /// counted once; All ORs every group to 4095, bits 0 through 11.
        /// </summary>
        [StringId("VehicleReferences")]
        VehicleReferences = (1 << 9) | VehicleDatabases | VehicleRegistrationLog,

        [StringId("VehicleImages")]
        VehicleImages = (1 << 10) | VehicleRegistrationLog,

        [StringId("UserActionLog")]
        UserActionLog = (1 << 11) | VehicleRegistrationLog,

        /// <summary>
        /// Every group; the default of the migration options.
        /// </summary>
        [StringId("All")]
        All = Users | Images | VehicleTypes | VideoChannels | DataDirectories | VehicleDatabases | VehicleDrivers
            | Territories | VehicleRegistrationLog | VehicleReferences | VehicleImages | UserActionLog
    }
}
