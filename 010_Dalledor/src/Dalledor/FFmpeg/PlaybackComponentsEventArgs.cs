/*
 * Event data that hands a PlaybackComponents set to handlers, stored exactly as given.
 */
using System;

namespace Dalledor.FFmpeg
{
    public class PlaybackComponentsEventArgs : EventArgs
    {
        public PlaybackComponents PlaybackComponents { get; }

        public PlaybackComponentsEventArgs(PlaybackComponents playbackComponents)
        {
            this.PlaybackComponents = playbackComponents;
        }
    }
}
