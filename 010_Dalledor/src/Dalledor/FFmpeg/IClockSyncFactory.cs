using System;
using System.Collections.Generic;

namespace Dalledor.FFmpeg;

/// <summary>
/// Sets up the synchronization of the playback components' clocks, where they need one.
/// </summary>
public interface IClockSyncFactory
{
    IDisposable? CreateClockSyncIfRequired(IReadOnlyList<IPlaybackComponent> playbackComponents);
}
