using CarControl.DataStorage;
using Dalledor.Events;

namespace CarControl.Events
{
    /// <summary>
    /// Occurs when a vehicle record is edited.
    /// </summary>
    public sealed class VehicleRecordEdited : EventBase<IVehicleRegistrationLogRecord>
    {
    }
}
