/*
 * Immutable video-playback settings: by default single-key-frame mode for realtime streams, a
 * two-frame queue, an above-normal decoder thread and a normal presenter thread.
 */
using System.Threading;

namespace Dalledor.FFmpeg;

public record VideoPlaybackOptions(
	PacketQueueFlags PacketQueueFlags = PacketQueueFlags.SingleKeyFrameForRealtimeStream,
	int FrameQueueCapacity = 2,
	ThreadPriority DecoderThreadPriority = ThreadPriority.AboveNormal,
	ThreadPriority PresenterThreadPriority = ThreadPriority.Normal)
{
	public static VideoPlaybackOptions Default { get; } = new();
}
