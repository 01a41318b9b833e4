/*
 * Settings bag for opening media: start mode and playback thread priority.
 */
using System.Threading;

namespace Dalledor.FFmpeg
{
    public class OpenOptions
    {
        public StartMode StartMode { get; set; }

        public ThreadPriority PlaybackThreadPriority { get; set; }
    }
}
