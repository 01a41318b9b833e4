/*
 * Event data for playback completion, telling handlers whether playback will repeat.
 */
using System;

namespace Dalledor.FFmpeg
{
    public class PlaybackCompletedEventArgs : EventArgs
    {
        public bool WillBeRepeated { get; }

        public PlaybackCompletedEventArgs(bool willBeRepeated)
        {
            this.WillBeRepeated = willBeRepeated;
        }
    }
}
