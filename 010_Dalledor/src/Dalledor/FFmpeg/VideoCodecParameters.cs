/*
 * Video-specific view of codec parameters, exposing the AVCodecParameters fields that apply to
 * video streams. Reads go through the base class's read-only pointer and writes through its
 * writable pointer, so getters and setters take separate access paths defined in the base. The
 * public constructor creates parameters tagged as video, while the internal one wraps an existing
 * pointer with a given ownership flag. Enum properties convert between managed and native enums by
 * plain casts, so each managed enum must share the native numeric values.
 */
using FFmpeg;

namespace Dalledor.FFmpeg;

public sealed unsafe class VideoCodecParameters : CodecParameters
{
    internal VideoCodecParameters(AVCodecParameters* parameters, bool ownsPointer) : base(parameters, ownsPointer)
    {
    }

    public VideoCodecParameters() : base(AVMediaType.AVMEDIA_TYPE_VIDEO)
    {
    }

    /// <inheritdoc cref="AVCodecParameters.width"/>
    public int Width
    {
        get => SafeGetReadOnlyPointer()->width;
        set
        {
            // Negative widths are rejected before the writable pointer is requested.
            Verify.Argument.IsNotNegative(value);
            SafeGetWritablePointer()->width = value;
        }
    }

    /// <inheritdoc cref="AVCodecParameters.height"/>
    public int Height
    {
        get => SafeGetReadOnlyPointer()->height;
        set
        {
            // Same sign check as Width, done before the writable pointer is requested.
            Verify.Argument.IsNotNegative(value);
            SafeGetWritablePointer()->height = value;
        }
    }

    /// <inheritdoc cref="AVCodecParameters.format"/>
    public PixelFormat PixelFormat
    {
        get => (PixelFormat)SafeGetReadOnlyPointer()->format;
        // The native format field is a plain int, so the pixel format is stored as its underlying
        // number.
        set => SafeGetWritablePointer()->format = (int)value;
    }

    /// <inheritdoc cref="AVCodecParameters.video_delay"/>
    public int DelayedFrames
    {
        get => SafeGetReadOnlyPointer()->video_delay;
        // Written as given; unlike Width and Height, no sign check is applied.
        set => SafeGetWritablePointer()->video_delay = value;
    }

    /// <inheritdoc cref="AVCodecParameters.sample_aspect_ratio"/>
    public Rational SampleAspectRatio
    {
        get => new(SafeGetReadOnlyPointer()->sample_aspect_ratio);
        // Converted through Rational on read and ToNative on write.
        set => SafeGetWritablePointer()->sample_aspect_ratio = value.ToNative();
    }

    /// <inheritdoc cref="AVCodecParameters.field_order"/>
    public FieldOrder FieldOrder
    {
        get => (FieldOrder)SafeGetReadOnlyPointer()->field_order;
        set => SafeGetWritablePointer()->field_order = (AVFieldOrder)value;
    }

    /// <inheritdoc cref="AVCodecParameters.color_range"/>
    public ColorRange ColorRange
    {
        get => (ColorRange)SafeGetReadOnlyPointer()->color_range;
        set => SafeGetWritablePointer()->color_range = (AVColorRange)value;
    }

    /// <inheritdoc cref="AVCodecParameters.color_primaries"/>
    public ColorPrimaries ColorPrimaries
    {
        get => (ColorPrimaries)SafeGetReadOnlyPointer()->color_primaries;
        set => SafeGetWritablePointer()->color_primaries = (AVColorPrimaries)value;
    }

    /// <inheritdoc cref="AVCodecParameters.color_trc"/>
    public ColorTransferCharacteristic ColorTransferCharacteristic
    {
        get => (ColorTransferCharacteristic)SafeGetReadOnlyPointer()->color_trc;
        set => SafeGetWritablePointer()->color_trc = (AVColorTransferCharacteristic)value;
    }

    /// <inheritdoc cref="AVCodecParameters.color_space"/>
    public ColorSpace ColorSpace
    {
        get => (ColorSpace)SafeGetReadOnlyPointer()->color_space;
        set => SafeGetWritablePointer()->color_space = (AVColorSpace)value;
    }

    /// <inheritdoc cref="AVCodecParameters.chroma_location"/>
    public ChromaLocation ChromaLocation
    {
        get => (ChromaLocation)SafeGetReadOnlyPointer()->chroma_location;
        set => SafeGetWritablePointer()->chroma_location = (AVChromaLocation)value;
    }
        
    /// <summary>
    /// Hides the base Clone with a typed result; the cast succeeds only when the base clone is a
    /// VideoCodecParameters and otherwise throws InvalidCastException.
    /// </summary>
    public new VideoCodecParameters Clone() => (VideoCodecParameters)base.Clone();
}
