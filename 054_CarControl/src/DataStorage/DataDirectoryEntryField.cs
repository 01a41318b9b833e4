/*
 * Directory fields, the key type of Order<DataDirectoryEntryField> in the directories repository.
 */
namespace CarControl.DataStorage
{
    public enum DataDirectoryEntryField
    {
        Id,
        Name,
        DisplayName,
        Order,
        KeyFieldId
    }
}
