/*
 * An event type whose payload is a single bool.
 */
namespace CarControl.Events
{
	public sealed class SecurityDongleAvailabilityChanged : Dalledor.Events.EventBase<bool>
	{
	}
}
