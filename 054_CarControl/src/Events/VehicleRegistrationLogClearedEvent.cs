using Dalledor.Events;

namespace CarControl.Events
{
	/// <summary>
	/// Occurs when the vehicle registration log has been cleared.
	/// </summary>
	public sealed class VehicleRegistrationLogClearedEvent : EventBase
	{
	}
}
