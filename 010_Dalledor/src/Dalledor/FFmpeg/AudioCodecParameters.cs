/*
 * Exposes the audio fields of a native AVCodecParameters struct as typed, writable properties.
 * Every getter reads through the base class's read-only pointer accessor and every setter writes
 * through its writable accessor. Enum-typed values are cast directly to and from the native
 * integer fields. ChannelsCount, FrameSize and SampleRate reject negative values before writing,
 * while the padding, alignment and preroll setters store any int as given.
 */
using FFmpeg;

namespace Dalledor.FFmpeg;

public sealed unsafe class AudioCodecParameters : CodecParameters
{
    /// <summary>
    /// Wraps an existing native parameters struct; ownsPointer is passed unchanged to the base
    /// class.
    /// </summary>
    internal AudioCodecParameters(AVCodecParameters* parameters, bool ownsPointer)
        : base(parameters, ownsPointer)
    {
    }

    /// <summary>
    /// Creates fresh parameters through the base class, tagged with the audio media type.
    /// </summary>
    public AudioCodecParameters()
        : base(AVMediaType.AVMEDIA_TYPE_AUDIO)
    {
    }

    /// <summary>
    /// Hides the base Clone with a narrower return type; the cast throws InvalidCastException if
    /// the base returns anything other than an AudioCodecParameters.
    /// </summary>
    public new AudioCodecParameters Clone()
    {
        return (AudioCodecParameters)base.Clone();
    }

    public SampleFormat SampleFormat
    {
        get => (SampleFormat)SafeGetReadOnlyPointer()->format;
        set => SafeGetWritablePointer()->format = (int)value;
    }

    public AudioChannelLayout ChannelLayout
    {
        get => (AudioChannelLayout)SafeGetReadOnlyPointer()->channel_layout;
        set => SafeGetWritablePointer()->channel_layout = (ulong)value;
    }

    public int ChannelsCount
    {
        get => SafeGetReadOnlyPointer()->channels;
        set
        {
            // The check runs before the pointer is fetched, so a rejected value leaves the native
            // field unchanged.
            Verify.Argument.IsNotNegative(value);
            SafeGetWritablePointer()->channels = value;
        }
    }

    public int FrameSize
    {
        get => SafeGetReadOnlyPointer()->frame_size;
        set
        {
            Verify.Argument.IsNotNegative(value);
            SafeGetWritablePointer()->frame_size = value;
        }
    }

    public int SampleRate
    {
        get => SafeGetReadOnlyPointer()->sample_rate;
        set
        {
            Verify.Argument.IsNotNegative(value);
            SafeGetWritablePointer()->sample_rate = value;
        }
    }

    public int BlockAlign
    {
        get => SafeGetReadOnlyPointer()->block_align;
        set => SafeGetWritablePointer()->block_align = value;
    }

    public int InitialPadding
    {
        get => SafeGetReadOnlyPointer()->initial_padding;
        set => SafeGetWritablePointer()->initial_padding = value;
    }

    public int TrailingPadding
    {
        get => SafeGetReadOnlyPointer()->trailing_padding;
        set => SafeGetWritablePointer()->trailing_padding = value;
    }

    public int SeekPreroll
    {
        get => SafeGetReadOnlyPointer()->seek_preroll;
        set => SafeGetWritablePointer()->seek_preroll = value;
    }
}
