using CarControl.Recognition;
using Dalledor.Events;

namespace CarControl.Events
{
	/// <summary>
	/// Occurs when a <see cref="ProcessingStatus" /> for Autonumber module has been changed.
	/// </summary>
	public sealed class ProcessingStatusChanged : EventBase<ProcessingStatus>
    {
    }
}
