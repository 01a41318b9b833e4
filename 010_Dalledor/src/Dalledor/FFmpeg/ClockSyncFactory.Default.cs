/*
 * Picks as master the component whose media type has the lowest value in MediaTypeToMasterIndex;
 * with fewer than two components no master is chosen.
 */
using System.Collections.Generic;

namespace Dalledor.FFmpeg;

public partial class ClockSyncFactory
{
    private sealed class DefaultClockSyncFactory : ClockSyncFactory
    {
        protected override IPlaybackComponent? GetMaster(IReadOnlyList<IPlaybackComponent> playbackComponents)
        {
            if (playbackComponents.Count < 2)
            {
                return null;
            }

            var master      = (IPlaybackComponent?) null;
            var masterIndex = int.MaxValue;

            foreach (var playbackComponent in playbackComponents)
            {
                var index = MediaTypeToMasterIndex[(int) playbackComponent.Type];
                // The strict comparison keeps the earlier component on ties.
                if (index < masterIndex)
                {
                    master      = playbackComponent;
                    masterIndex = index;
                }
            }
            return master;
        }
    }
}
