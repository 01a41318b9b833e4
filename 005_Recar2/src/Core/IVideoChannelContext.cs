/*
 * Read-only view of a video channel handed to features: its log, id, name, color mode, image
 * source and working state, events for start and stop, and callbacks that report signal loss or
 * return.
 */
using System;

using Dalledor.Diagnostics.Logs;
using Dalledor.Video;

namespace Recar2.Core
{
    public interface IVideoChannelContext : IDisposable
    {
        event EventHandler VideoChannelStarted;

        event EventHandler VideoChannelStopped;

        ILog Log { get; }

        int VideoChannelId { get; }

        string VideoChannelName { get; }

        VideoChannelColorMode ColorMode { get; }

        IImageSource ImageSource { get; }

        bool IsWorking { get; }

        Action<SignalLostEventArgs> OnSignalLost { get; }

        Action OnSignalReceived { get; }
    }
}
