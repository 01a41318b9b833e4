/*
 * Chooses the master component for clock sync. The first audio component in list order wins. If
 * there is no audio, the first video component is used. If there is neither, null is returned.
 * Components of any other media type are ignored.
 */
using System.Collections.Generic;


namespace Dalledor.FFmpeg
{
    internal sealed class DefaultClockSyncFactory : ClockSyncFactory
    {
        protected override IPlaybackComponent GetMaster(IReadOnlyList<IPlaybackComponent> playbackComponents)
        {
            IPlaybackComponent audio = null;
            IPlaybackComponent video = null;


            for (int i = 0; i < playbackComponents.Count; ++i)
            {
#pragma warning disable CS8600 // Converting null literal or possible null value to non-nullable type.
                IPlaybackComponent playbackComponent = playbackComponents[i];

                switch (playbackComponent.MediaType)
                {
                    case MediaType.Video:
                        // Only the first component of each type is kept, so later duplicates never
                        // replace it.
                        if (video == null)
                        {
                            video = playbackComponent;
                        }
                        break;

                    case MediaType.Audio:
                        if (audio == null)
                        {
                            audio = playbackComponent;
                        }
                        break;
                }
#pragma warning restore CS8600 // Converting null literal or possible null value to non-nullable type.
            }

#pragma warning disable CS8603 // Possible null reference return.
            // Audio takes precedence over video whenever both exist.
            return audio ?? video;
#pragma warning restore CS8603 // Possible null reference return.
        }
    }
}
