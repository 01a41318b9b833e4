/*
 * Names the fields of a user action log entry, including user and registration record.
 */
namespace CarControl.DataStorage
{
    public enum UserActionLogEntryField
    {
        Id,
        TimeStamp,
        Message,
        User,
        VehicleRegistrationLogRecord
    }
}
