/*
 * An event type with no payload, defined only by deriving from EventBase.
 */
using Dalledor.Events;

namespace CarControl.Events
{
    public class ManualRecognitionEndedEvent : EventBase
    {
    }
}
