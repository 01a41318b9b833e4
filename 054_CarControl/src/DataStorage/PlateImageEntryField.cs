/*
 * Names the fields of a plate image entry: id, size, image and plate data.
 */
namespace CarControl.DataStorage
{
    public enum PlateImageEntryField
    {
        Id,
        Width,
        Height,
        ImageId,
        PlateDataId
    }
}
