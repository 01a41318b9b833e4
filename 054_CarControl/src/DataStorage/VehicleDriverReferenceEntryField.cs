/*
 * Names the fields linking a record to a driver, with an IsDefault marker.
 */
namespace CarControl.DataStorage
{
    public enum VehicleDriverReferenceEntryField
    {
        Id,
        RecordId,
        DriverId,
        IsDefault
    }
}
