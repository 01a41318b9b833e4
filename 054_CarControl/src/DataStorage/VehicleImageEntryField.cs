/*
 * Names the fields of a vehicle image entry, including video channel and log ids.
 */
namespace CarControl.DataStorage
{
    public enum VehicleImageEntryField
    {
        Id,
        DateTime,
        Format,
        VideoChannelId,
        LogId
    }
}
