using CarControl.DataStorage;
using Dalledor.Events;
using Dalledor.Verify;
using System;

namespace CarControl.Events
{
    /// <summary>
    /// Occurs when command to showing plate statistic is requested
    /// </summary>
    public sealed class ShowPlateStatisticEvent : EventBase<ShowPlateStatisticEventArgs>
    {
    }

    /// <summary>
    /// Represents the event data sent to the submiting showning modal of plate statistic
    /// </summary>
    public sealed class ShowPlateStatisticEventArgs : EventArgs
    {
        /// <summary>
        /// Neither value is checked, so both plate and channel may be null.
        /// </summary>
        public string Plate { get; }

        public IVideoChannelRecord VideoChannel { get; }

        /// <summary>
        /// The arguments are stored as given, without validation. Handlers should guard against
        /// null themselves.
        /// </summary>
        public ShowPlateStatisticEventArgs(string plate, IVideoChannelRecord videoChannel)
        {
            Plate = plate;
            VideoChannel = videoChannel;
        }
    }
}
