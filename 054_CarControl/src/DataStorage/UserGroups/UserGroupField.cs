/*
 * Names the fields of a user group, and it serves as the sort key type in Order<UserGroupField>.
 */
namespace CarControl.DataStorage.UserGroups
{
    public enum UserGroupField
    {
        Id,
        Name,
        DisplayName,
        IsDeleted,
        CreatedOn,
        UpdatedOn,
        DeletedOn
    }
}
