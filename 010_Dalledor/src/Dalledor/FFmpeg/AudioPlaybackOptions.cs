/*
 * Construction settings for an audio playback component: frame queue capacity, and priorities of
 * its decoder and presenter threads.
 */
using System.Threading;

namespace Dalledor.FFmpeg;

public record AudioPlaybackOptions(int             FrameQueueCapacity          = 9,
                                   ThreadPriority  DecoderThreadPriority      = ThreadPriority.Normal,
                                   ThreadPriority  PresenterThreadPriority    = ThreadPriority.Normal)
{
    public static AudioPlaybackOptions Default { get; } = new();
}
