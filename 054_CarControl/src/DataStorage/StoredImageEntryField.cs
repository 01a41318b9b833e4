/*
 * Names the fields of a stored image entry, covering size, timestamp, format, key, data and
 * display name.
 */
namespace CarControl.DataStorage
{
    public enum StoredImageEntryField
    {
        Id,
        Width,
        Heigth,
        TimeStamp,
        Format,
        ImageKey,
        ImageData,
        DisplayName
    }
}
