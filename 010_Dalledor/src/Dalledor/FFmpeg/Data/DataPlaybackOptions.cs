/*
 * Immutable data-playback settings: queue capacity, which defaults to 20, and thread priorities,
 * with Default holding all defaults.
 */
using System.Threading;

namespace Dalledor.FFmpeg.Data;

public record DataPlaybackOptions(
	int DataQueueCapacity = 20,
	ThreadPriority DecoderThreadPriority = ThreadPriority.Normal,
	ThreadPriority PresenterThreadPriority = ThreadPriority.Normal)
{
	public static DataPlaybackOptions Default { get; } = new();
}
