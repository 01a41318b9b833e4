using System;
using Dalledor.Events;

namespace CarControl.Events
{
    /// <summary>
    /// Represents arguments for the ManualRecognitionRequested event.
    /// </summary>
    public class ManualRecognitionRequestedEventArgs : EventArgs
    {
        /// <summary>
        /// A handler sets this to true to mark the request as taken. It starts as false.
        /// </summary>
        public bool Handled { get; set; } = false;
    }

    /// <summary>
    /// Occurs when a command to manual recognize is requested.
    /// </summary>
    public sealed class ManualRecognitionRequested : EventBase<ManualRecognitionRequestedEventArgs>
    {
    }
}
