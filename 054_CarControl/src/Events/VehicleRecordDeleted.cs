using CarControl.DataStorage;
using Dalledor.Events;

namespace CarControl.Events
{
	/// <summary>
	/// Occurs when a vehicle record is deleted.
	/// </summary>
	public sealed class VehicleRecordDeleted : EventBase<IVehicleRegistrationLogRecord>
	{
	}
}
