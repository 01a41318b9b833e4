/*
 * Names the fields of a vehicle database entry, including pass template and default vehicle type.
 */
namespace CarControl.DataStorage
{
    public enum VehicleDatabaseEntryField
    {
        Id,
        Order,
        Name,
        DisplayName,
        IsRemoved,
        PassTemplateId,
        DefaultVehicleTypeId
    }
}
