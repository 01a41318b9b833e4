/*
 * Holds a nullable new vehicle type id for records.
 */
namespace CarControl.DataStorage
{
    public sealed class VehicleTypeForRecordsModification
    {
        public long? NewVehicleTypeId { get; set; } = null;
    }
}
