using Dalledor.Localization;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Member names double as localization string ids in the given scope, so renaming a member also
    /// needs its StringId to change.
    /// </summary>
    [LocalizationScope("Automarshal.Triggers.PlacesCountConditionControl")]
    public enum PlacesCountConditionMode
    {
        [StringId("VehicleType")]
        VehicleType,        // Учитывать свободные места типа ТС (например, места для служебных авто)

        [StringId("VehicleTypeSize")]
        VehicleTypeSize,    // Учитывать свободные места типа ТС, исходя из его размера (например, места для маленьких авто, занимающих 1/2 обычного места)

        [StringId("NoVehicleType")]
        NoVehicleType,      // Учитывать свободные места типа "без типа ТС" (то есть все места, кроме зарезервированных для определённых типов)

        [StringId("NoVehicleTypeSize")]
        NoVehicleTypeSize   // Учитывать свободные места типа "без типа ТС", исходя из размера ТС
    }
}
