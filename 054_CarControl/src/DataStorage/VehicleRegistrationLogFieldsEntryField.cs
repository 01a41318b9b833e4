/*
 * Names the fields of a registration log field definition: id, name, display name and order.
 */
namespace CarControl.DataStorage
{
    public enum VehicleRegistrationLogFieldsEntryField
    {
        Id,
        Name,
        DisplayName,
        Order
    }
}
