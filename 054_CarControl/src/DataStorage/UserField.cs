/*
 * Names the fields of a user, including activity flag and lifecycle timestamps.
 */
namespace CarControl.DataStorage
{
    public enum UserField
    {
        Id,
        UserName,
        IsActive,
        DisplayName,
        CreatedOn,
        UpdatedOn,
        DeletedOn
    }
}
