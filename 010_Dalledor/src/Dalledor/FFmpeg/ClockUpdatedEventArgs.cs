/*
 * Event data naming what updated a clock; the two shared instances let Clock raise events without
 * allocating.
 */
using System;

namespace Dalledor.FFmpeg;

public class ClockUpdatedEventArgs : EventArgs
{
    public ClockUpdatedEventArgs(ClockUpdateSource source)
    {
        Source = source;
    }

    public ClockUpdateSource Source { get; }

    public static ClockUpdatedEventArgs Renderer { get; } = new ClockUpdatedEventArgs(ClockUpdateSource.Renderer);
    public static ClockUpdatedEventArgs MasterClock { get; } = new ClockUpdatedEventArgs(ClockUpdateSource.MasterClock);
}
