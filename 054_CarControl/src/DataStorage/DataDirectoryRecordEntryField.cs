/*
 * Record fields used for ordering records; ExtraField sits at int.MaxValue, far past the other
 * values.
 */
namespace CarControl.DataStorage
{
    public enum DataDirectoryRecordEntryField
    {
        Id,
        DataDirectoryId,
        ExtraField = int.MaxValue
    }
}
