using System;
using System.Runtime.CompilerServices;
using FFmpeg;

namespace Dalledor.FFmpeg;

/// <summary>
/// Represents an uncompressed video frame or an audio frame.
/// </summary>
public unsafe partial class Frame : IDisposable
{
    /// <summary>
    /// Null once disposed; IsDisposed and SafeGetPointer both test for null, so disposal must clear
    /// this field.
    /// </summary>
    private AVFrame* _frame;
    private readonly bool _ownsPointer;

    /// <summary>
    /// Initializes a new instance of the <see cref="Frame"/> class.
    /// </summary>
    public Frame()
        : this(Allocator.AllocateFrame(), true)
    {
    }

    internal Frame(AVFrame* frame, bool ownsPointer)
    {
        _frame = frame;
        _ownsPointer = ownsPointer;

        var dictionaryPointer = new FrameMetadataPointer(frame);
        Metadata = new NativeDictionary(dictionaryPointer, false);
        SideData = new FrameSideDataCollection(this);

        // A borrowed frame is owned by other code, so the finalizer is switched off to avoid
        // freeing memory this instance does not own.
        if (!ownsPointer)
            GC.SuppressFinalize(this);
    }

    /// <inheritdoc/>
    ~Frame() => Dispose(false);

    internal AVFrame* Pointer => _frame;

    /// <summary>
    /// Every member that needs the native frame goes through here, so access after disposal throws
    /// instead of dereferencing null.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private protected AVFrame* SafeGetPointer()
    {
        // Read into a local once so the null check and the returned value refer to the same
        // pointer.
        var frame = _frame;
        Verify.State.IsNotDisposed(this, frame == null);
        return frame;
    }

    /// <summary>
    /// Gets the pixel or sample data pointers of the first element.
    /// </summary>
    public nint Data0 => (nint) SafeGetPointer()->data0;
        
    /// <summary>
    /// Gets the pixel or sample data pointers of the second element.
    /// </summary>
    public nint Data1 => (nint) SafeGetPointer()->data1;
        
    /// <summary>
    /// Gets the pixel or sample data pointers of the third element.
    /// </summary>
    public nint Data2 => (nint) SafeGetPointer()->data2;

    /// <summary>
    /// Gets the pixel or sample data pointers of the fourth element.
    /// </summary>
    public nint Data3 => (nint) SafeGetPointer()->data3;

    /// <summary>
    /// Gets the pixel or sample data pointers of the fifth element.
    /// </summary>
    public nint Data4 => (nint) SafeGetPointer()->data4;

    /// <summary>
    /// Gets the pixel or sample data pointers of the sixth element.
    /// </summary>
    public nint Data5 => (nint) SafeGetPointer()->data5;

    /// <summary>
    /// Gets the pixel or sample data pointers of the seventh element.
    /// </summary>
    public nint Data6 => (nint) SafeGetPointer()->data6;

    /// <summary>
    /// Gets the pixel or sample data pointers of the eighth element.
    /// </summary>
    public nint Data7 => (nint) SafeGetPointer()->data7;

    /// <summary>
    /// Gets a pointer to the extended data pointers array.
    /// </summary>
    public nint ExtendedData => (nint) SafeGetPointer()->extended_data;

    /// <summary>
    /// Gets a pointer to the memory block at the specified index.
    /// </summary>
    public nint GetData(int index)
    {
        // Only negative indexes are rejected; there is no upper bound check here, so the index
        // must be within the frame's planes, for example below 2 for planar stereo audio.
        Verify.Argument.IsNotNegative(index, nameof(index));
        return (nint) SafeGetPointer()->extended_data[index];
    }

    /// <summary>
    /// Gets or sets the presentation timestamp in time base units (time when frame
    /// should be shown to user).
    /// </summary>
    public long PresentationTimestamp
    {
        get => SafeGetPointer()->pts;
        set => SafeGetPointer()->pts = value;
    }

    /// <summary>
    /// Gets the presentation timestamp in time base units (time when frame has been decoded).
    /// </summary>
    /// <remarks>This property is guessed by the decoder using the packet pts/dts or time base
    /// based timestamps.</remarks>
    public long BestEffortTimestamp
    {
        get => SafeGetPointer()->best_effort_timestamp;
    }

    /// <summary>
    /// Gets the (decompressed) decoding timestamp of the corresponding packet.
    /// </summary>
    public long PacketDecodeTimestamp
    {
        get => SafeGetPointer()->pkt_dts;
    }

    /// <summary>
    /// Gets or sets the time base in which the timestamp of the frame is expressed.
    /// </summary>
    public Rational TimeBase
    {
        get => new(SafeGetPointer()->time_base);
        set => SafeGetPointer()->time_base = value.ToNative();
    }

    /// <summary>
    /// Gets the duration of the packet that contains the current frame.
    /// </summary>
    public long PacketDuration
    {
        get => SafeGetPointer()->pkt_duration;
    }
        
    /// <summary>
    /// Gets the byte position of the packet that contains the current frame
    /// in its stream, or <c>-1</c> when this information is unavailable.
    /// </summary>
    public long PacketPosition
    {
        get => SafeGetPointer()->pkt_pos;
    }
        
    /// <summary>
    /// Gets the size of the packet that contains the current frame or
    /// <c>0</c> when not available.
    /// </summary>
    public int PacketSize
    {
        get => SafeGetPointer()->pkt_size;
    }

    /// <summary>
    /// Gets whether the frame is a keyframe.
    /// </summary>
    /// <value><c>true</c> when the frame is a keyframe; <c>false</c> otherwise.</value>
    public bool IsKeyFrame => IsDisposed == false && _frame->key_frame == 1;

    /// <summary>
    /// Gets the quality of the frame.
    /// </summary>
    public int Quality => SafeGetPointer()->quality;
        
    /// <summary>
    /// Gets the frame flags.
    /// </summary>
    public FrameFlags Flags => (FrameFlags) SafeGetPointer()->flags;

    /// <summary>
    /// Gets the decoding error flags of the current frame.
    /// </summary>
    public DecodeErrorFlags DecodeErrorFlags => (DecodeErrorFlags) SafeGetPointer()->decode_error_flags;

    /// <summary>
    /// Gets or sets reordered opaque 64 bits (generally an integer or a double precision
    /// float PTS but can be anything).
    /// </summary>
    public long ReorderedOpaque
    {
        get => SafeGetPointer()->reordered_opaque;
        set => SafeGetPointer()->reordered_opaque = value;
    }

    /// <summary>
    /// Gets the metadata for the current frame where the key is the option's name
    /// and value is the option's value.
    /// </summary>
    public NativeDictionary Metadata { get; }

    /// <summary>
    /// Gets the additional frame data.
    /// </summary>
    /// <seealso cref="FrameSideData"/>
    public FrameSideDataCollection SideData { get; }

    /// <summary>
    /// Copies a reference to the specified <paramref name="frame"/> to the current frame.
    /// </summary>
    /// <param name="frame">The frame which reference to copy.</param>
    public void CopyReferenceTo(Frame frame)
        => CopyReferenceTo(frame.RequiredPointer());

    /// <summary>
    /// Moves a reference to the specified <paramref name="frame"/> to the current frame.
    /// </summary>
    /// <param name="frame">The frame which to move reference for.</param>
    public void MoveReferenceTo(Frame frame)
        => MoveReferenceTo(frame.RequiredPointer());
        
    /// <summary>
    /// Copies the frame properties from <paramref name="frame"/> to the current one,
    /// which retains the reference to buffers.
    /// </summary>
    public void CopyPropertiesTo(Frame frame)
        => CopyPropertiesTo(frame.RequiredPointer());

    /// <summary>
    /// Copies the frame data from <paramref name="frame"/> to the current one.
    /// </summary>
    /// <param name="frame">The destination frame.</param>
    /// <remarks>Makes a copy of the buffer. To copy only the buffer reference, use
    /// <see cref="CopyReferenceTo(Dalledor.FFmpeg.Frame)"/> method.</remarks>
    public void CopyDataTo(Frame frame)
        => CopyDataTo(frame.RequiredPointer());

    /// <summary>
    /// Transfers data to or from the frame.
    /// </summary>
    /// <param name="frame">The destination frame.</param>
    public void TransferDataTo(Frame frame)
        => TransferDataTo(frame.RequiredPointer());

    /// <summary>
    /// Determines whether the current frame has all specified flags.
    /// </summary>
    /// <param name="flag">The frame flag.</param>
    /// <returns><c>true</c> when the frame has all the specified flags;
    /// <c>false</c> otherwise.</returns>
    public bool HasFlag(FrameFlags flag) => (Flags & flag) == flag;

    /// <summary>
    /// Gets a value indicating whether the current object is disposed or finalized.
    /// </summary>
    public bool IsDisposed => _frame == null;

    /// <inheritdoc/>
    public void Dispose()
    {
        // A second Dispose returns early, so native cleanup runs at most once through this path.
        if (IsDisposed)
            return;

        // Suppressing the finalizer before cleanup keeps it from running Dispose(false) again
        // afterwards.
        GC.SuppressFinalize(this);
        Dispose(true);
    }
}
