using System.Runtime.CompilerServices;
using FFmpeg;
using Dalledor.FFmpeg.Common;

namespace Dalledor.FFmpeg;

/// <summary>
/// Represents a media stream created in an output multimedia stream container.
/// </summary>
public sealed unsafe class OutputMediaStream : MediaStream
{
    internal OutputMediaStream(OutputContext outputContext, AVStream* stream)
        : base(outputContext, stream)
    {
    }

    /// <summary>
    /// Called once the container header has been written: codec parameters and metadata are locked
    /// so later edits cannot drift from what was already written.
    /// </summary>
    internal void NotifyHeaderWritten()
    {
        // A stream may have no codec parameters object yet, so only an existing one is marked
        // read-only.
        if (CodecParameters != null)
            CodecParameters.IsReadOnly = true;
        IsMetadataReadOnly = true;
    }

    /// <summary>
    /// Gets the output context containing the current stream.
    /// </summary>
    public OutputContext OutputContext => (OutputContext) FormatContext;

    /// <summary>
    /// Every setter below goes through this check, so writes are rejected once the owning context
    /// is disposed or its header has been written; getters stay usable.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private AVStream* SafeGetPointerBeforeHeaderIsWritten()
    {
        Verify.State.IsNotDisposed(OutputContext, OutputContext.IsDisposed, "Output context is disposed.");
        Verify.State.IsFalse(OutputContext.IsHeaderWritten, "Header is already written.");
        return Pointer;
    }

    /// <summary>
    /// Gets the unique, non-zero multimedia stream identifier.
    /// </summary>
    /// <remarks>This property can't be changed after <see cref="OutputContext.WriteHeader()"/> method
    /// has been called.</remarks>
    public int Id
    {
        // Reads are allowed at any time, including after the header has been written.
        get => SafeGetPointer()->id;
        set => SafeGetPointerBeforeHeaderIsWritten()->id = value;
    }

    /// <summary>
    /// Gets the time base in which the timestamps of the stream are expressed.
    /// </summary>
    /// <remarks>This property can't be changed after <see cref="OutputContext.WriteHeader()"/> method
    /// has been called.</remarks>
    public Rational TimeBase
    {
        get => new(SafeGetPointer()->time_base);
        set => SafeGetPointerBeforeHeaderIsWritten()->time_base = value.ToNative();
    }

    /// <summary>
    /// Gets the sample aspect ratio of the stream.
    /// </summary>
    /// <remarks>
    /// This is the width of a single pixel in the image, divided by the height
    /// of a single pixel. Therefore the aspect ratio of the image equals the number
    /// of pixels horizontally, times the sample aspect ratio, divided by
    /// the number of pixels vertically.
    /// </remarks>
    /// <remarks>This property can't be changed after <see cref="OutputContext.WriteHeader()"/> method
    /// has been called.</remarks>
    public Rational SampleAspectRatio
    {
        get => new(SafeGetPointer()->sample_aspect_ratio);
        set => SafeGetPointerBeforeHeaderIsWritten()->sample_aspect_ratio = value.ToNative();
    }

    /// <summary>
    /// Gets the average framerate.
    /// </summary>
    /// <remarks>This property can't be changed after <see cref="OutputContext.WriteHeader()"/> method
    /// has been called.</remarks>
    public Rational AverageFrameRate
    {
        get => new(SafeGetPointer()->avg_frame_rate);
        set => SafeGetPointerBeforeHeaderIsWritten()->avg_frame_rate = value.ToNative();
    }

    /// <summary>
    /// Gets or sets the disposition of the stream.
    /// </summary>
    /// <remarks>This property can't be changed after <see cref="OutputContext.WriteHeader()"/> method
    /// has been called.</remarks>
    public Disposition Disposition
    {
        get => (Disposition) SafeGetPointer()->disposition;
        set => SafeGetPointerBeforeHeaderIsWritten()->disposition = (int) value;
    }
}
