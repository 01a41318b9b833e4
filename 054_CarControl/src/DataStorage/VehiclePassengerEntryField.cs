/*
 * Names the fields of a passenger entry: id, full name, document and phone.
 */
namespace CarControl.DataStorage
{
    public enum VehiclePassengerEntryField
    {
        Id,
        FullName,
        DocumentNumber,
        PhoneNumber
    }
}
