/*
 * Clock sync factory that never creates a sync object and returns null for any component list.
 */
using System;
using System.Collections.Generic;


namespace Dalledor.FFmpeg
{
    internal sealed class NullClockSyncFactory : IClockSyncFactory
    {
        public IDisposable CreateClockSyncIfRequired(IReadOnlyList<IPlaybackComponent> playbackComponents) => null;
    }
}
