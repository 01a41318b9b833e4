/*
 * Gives a read-only typed view of the audio fields of a native AVFrame, each property reading
 * through the base Frame's SafeGetPointer. Two private static helpers stamp format, sample count
 * and channel layout onto a frame before an allocation, and put them back to blank values if that
 * allocation fails.
 */
using System.Runtime.CompilerServices;
using FFmpeg;

namespace Dalledor.FFmpeg;

public class AudioFrame : Frame
{
    internal unsafe AudioFrame(AVFrame* frame, bool ownsPointer)
        : base(frame, ownsPointer)
    {
    }

    public AudioFrame()
    {
    }

    public unsafe SampleFormat SampleFormat => (SampleFormat)SafeGetPointer()->format;

    public unsafe int SampleRate => SafeGetPointer()->sample_rate;

    public unsafe int SamplesCount => SafeGetPointer()->nb_samples;

    public unsafe AudioChannelLayout ChannelLayout => (AudioChannelLayout)SafeGetPointer()->channel_layout;

    public unsafe int ChannelsCount => SafeGetPointer()->channels;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static unsafe void PrepareAlloc(AVFrame* frame, SampleFormat sampleFormat, int samplesCount,
        AudioChannelLayout channelLayout)
    {
        frame->format = (int)sampleFormat;
        frame->nb_samples = samplesCount;
        frame->channel_layout = (ulong)channelLayout;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static unsafe void ResetOnAllocFailure(AVFrame* frame)
    {
        // Resets to -1, 0 and 0 so a failed allocation leaves no description of a buffer the frame
        // does not have.
        frame->format = unchecked((int)-1);
        frame->nb_samples = 0;
        frame->channel_layout = unchecked(0ul);
    }
}
