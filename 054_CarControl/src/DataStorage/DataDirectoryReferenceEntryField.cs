/*
 * Reference fields, the key type of the order taken by FetchReferences.
 */
namespace CarControl.DataStorage
{
    public enum DataDirectoryReferenceEntryField
    {
        Id,
        Name,
        Permissions,
    }
}
