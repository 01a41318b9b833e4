/*
 * Names the two fields of a server entry: Id and Name.
 */
namespace CarControl.DataStorage
{
    public enum ServerEntryField
    {
        Id,
        Name
    }
}
