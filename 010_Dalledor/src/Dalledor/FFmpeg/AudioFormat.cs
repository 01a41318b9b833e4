/*
 * Immutable value describing audio as channel layout, sample format and sample rate. As a record
 * struct, two formats are equal only when all three match.
 */
namespace Dalledor.FFmpeg;

public readonly record struct AudioFormat
{
    public AudioFormat(AudioChannelLayout ChannelLayout, SampleFormat SampleFormat, int SampleRate)
    {
        this.ChannelLayout = ChannelLayout;
        this.SampleFormat = SampleFormat;
        this.SampleRate = SampleRate;
    }

    public AudioChannelLayout ChannelLayout { get; init; }
    public SampleFormat SampleFormat { get; init; }
    public int SampleRate { get; init; }
}
