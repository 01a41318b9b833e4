/*
 * Names the eight fields of a driver entry, Id through CreatedOn, numbered 0 to 7.
 */
namespace CarControl.DataStorage
{
    public enum DriversEntryField
    {
        Id,
        DatabaseId,
        FullName,
        DocumentNumber,
        PhoneNumber,
        Status,
        CreatedById,
        CreatedOn
    }
}
