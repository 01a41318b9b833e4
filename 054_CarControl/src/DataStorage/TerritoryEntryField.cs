/*
 * Names the fields of a territory entry: id, name, description and comment.
 */
namespace CarControl.DataStorage
{
    public enum TerritoryEntryField
    {
        Id,
        Name,
        Description,
        Comment
    }
}
