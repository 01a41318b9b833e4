/*
 * Names the fields of a vehicle type entry, including the SpaceRatio value.
 */
namespace CarControl.DataStorage
{
    public enum VehicleTypeEntryField
    {
        Id,
        Name,
        Description,
        Comment,
        SpaceRatio
    }
}
