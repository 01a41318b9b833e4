/*
 * Base for factories that choose a master among playback components and build a ClockSync that
 * ties the master's clock to all the other clocks.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.FFmpeg;

public abstract partial class ClockSyncFactory : IClockSyncFactory
{
    public static IClockSyncFactory Default { get; } = new DefaultClockSyncFactory();
    public static IClockSyncFactory Null { get; } = new NullClockSyncFactory();

    protected abstract IPlaybackComponent? GetMaster(IReadOnlyList<IPlaybackComponent> playbackComponents);
    
    /// <summary>
    /// Collects every clock except the master's, keeping list order.
    /// </summary>
    protected static Clock[] GetSlaveClocks(IReadOnlyList<IPlaybackComponent> playbackComponents, IPlaybackComponent master)
    {
        if (playbackComponents.Count < 2)
        {
            return Preallocated<Clock>.EmptyArray;
        }
        // One slot fewer than the list for the master; for example, three components give two
        // slaves.
        var slaves   = new Clock[playbackComponents.Count - 1];
        var slaveIdx = 0;
        for (var i = 0; i < playbackComponents.Count; i++)
        {
            var item = playbackComponents[i];
            if (item != master)
            {
                slaves[slaveIdx++] = item.Clock;
            }
        }
        return slaves;
    }

    public virtual IDisposable? CreateClockSyncIfRequired(IReadOnlyList<IPlaybackComponent> playbackComponents)
    {
        // A single component has nothing to sync with.
        if (playbackComponents.Count < 2)
        {
            return null;
        }
        var master = GetMaster(playbackComponents);
        // Returns null when no master is chosen; otherwise the caller owns the ClockSync and must
        // dispose it to unsubscribe.
        return master == null ? null : new ClockSync(master.Clock, GetSlaveClocks(playbackComponents, master));
    }
}
