/*
 * Lists the vehicle database states: Active, Schedule, Inactive and Remote.
 */
namespace CarControl.DataStorage
{
    public enum VehicleDatabaseStatus
    {
        Active,
        Schedule,
        Inactive,
        Remote
    }
}
