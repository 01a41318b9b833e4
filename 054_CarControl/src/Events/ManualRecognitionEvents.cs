using Dalledor.Events;
using System;

namespace CarControl.Events
{
    /// <summary>
    /// Represents arguments for the ManulRecognition reguest event.
    /// </summary>
    public sealed class ManualRecognitionEventArgs : EventArgs
    {
        /// <summary>
        /// The channel id is not range-checked.
        /// </summary>
        public ManualRecognitionEventArgs(int videoChannelId)
        {
            VideoChannelId = videoChannelId;
        }

        public int VideoChannelId { get; }
    }

    /// <summary>
    /// Occurs when ManulRecognition request is sent, and indicates that settings can be sent from Server to Client.
    /// </summary>
    public sealed class ManualRecognitionEvent : EventBase<ManualRecognitionEventArgs>
    {
    }
}
