/*
 * Wraps a native AVPacket pointer as a disposable managed object whose properties read and write
 * the packet's fields directly. Every field access goes through SafeGetPointer, which throws once
 * the pointer is null, so a disposed packet fails with an error instead of dereferencing null.
 * Ownership is fixed at construction: the public constructor allocates and owns a packet, while
 * the internal one can wrap a borrowed pointer and then turns off finalization. Side data is
 * exposed through a PacketSideDataCollection that keeps this wrapper and reads the pointer through
 * it on demand.
 */
using FFmpeg;
using System.Runtime.CompilerServices;

namespace Dalledor.FFmpeg;

public sealed unsafe partial class Packet : IDisposable, ICloneable
{
    /// <summary>
    /// Native packet; null is the disposed state, and both IsDisposed and SafeGetPointer test for
    /// it.
    /// </summary>
    private AVPacket* _packet;

    /// <summary>
    /// Set once at construction; when false the finalizer is suppressed right away, so the
    /// finalizer path never runs for a borrowed pointer.
    /// </summary>
    private readonly bool _ownsPointer;

    //----------------------------------------------------------------------
    //
    //  Constructors
    //
    //----------------------------------------------------------------------

    public Packet() : this(Allocator.AllocatePacket(), true)
    {
    }

    internal Packet(AVPacket* packet, bool ownsPointer)
    {
        _ownsPointer = ownsPointer;
        SideData = new(this);
        _packet = packet;

        // A borrowed pointer is not this wrapper's to finalize, so finalization is switched off
        // here; an explicit Dispose still reaches DisposeCore.
        if (!ownsPointer)
            GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Reached only for owned packets, because the constructor suppresses it for borrowed ones and
    /// Dispose suppresses it before cleaning up.
    /// </summary>
    ~Packet() => DisposeCore();

    //----------------------------------------------------------------------
    //
    //  Properties
    //
    //----------------------------------------------------------------------

    internal AVPacket* Pointer => _packet;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private AVPacket* SafeGetPointer()
    {
        // Reading the field once means the null check and the returned value see the same pointer.
        var ptr = _packet;
        Verify.State.IsNotDisposed(this, ptr is null);
        return ptr;
    }

    /// <inheritdoc cref="AVPacket.stream_index"/>
    public int StreamIndex
    {
        get => SafeGetPointer()->stream_index;
        set => SafeGetPointer()->stream_index = value;
    }

    /// <inheritdoc cref="AVPacket.flags"/>
    public PacketFlags Flags
    {
        get => (PacketFlags)SafeGetPointer()->flags;
        set => SafeGetPointer()->flags = (int)value;
    }

    /// <inheritdoc cref="AVPacket.pos"/>
    public long Position
    {
        get => SafeGetPointer()->pos;
        set => SafeGetPointer()->pos = value;
    }

    /// <inheritdoc cref="AVPacket.pts"/>
    public long PresentationTimestamp
    {
        get => SafeGetPointer()->pts;
        set => SafeGetPointer()->pts = value;
    }

    /// <inheritdoc cref="AVPacket.dts"/>
    public long DecompressionTimestamp
    {
        get => SafeGetPointer()->dts;
        set => SafeGetPointer()->dts = value;
    }

    /// <inheritdoc cref="AVPacket.duration"/>
    public long Duration
    {
        get => SafeGetPointer()->duration;
        set => SafeGetPointer()->duration = value;
    }

    /// <inheritdoc cref="AVPacket.data"/>
    public nint Data
    {
        get => (nint)SafeGetPointer()->data;
        // Only the data pointer is written; Size is left as it was, so callers set it separately.
        set => SafeGetPointer()->data = (byte*)value;
    }

    /// <inheritdoc cref="AVPacket.size"/>
    public int Size
    {
        get => SafeGetPointer()->size;
        set
        {
            // The sign check runs before the pointer is fetched, so a negative value raises an
            // argument error even on a disposed packet.
            Verify.Argument.IsNotNegative(value);
            SafeGetPointer()->size = value;
        }
    }

    /// <inheritdoc cref="AVPacket.time_base"/>
    public Rational TimeBase
    {
        // Converted through Rational on read and ToNative on write; the native time_base is a
        // struct, so assignment stores a copy.
        get => new(SafeGetPointer()->time_base);
        set => SafeGetPointer()->time_base = value.ToNative();
    }

    /// <summary>Gets the collection of side data.</summary>
    public PacketSideDataCollection SideData { get; }

    //----------------------------------------------------------------------
    //
    //  Methods
    //
    //----------------------------------------------------------------------

    /// <inheritdoc cref="WrapperExtensions.RequiredPointer{T}(T?)"/>
    public void CopyReferenceTo(Packet packet) => CopyReferenceTo(packet.RequiredPointer());

    /// <inheritdoc cref="WrapperExtensions.RequiredPointer{T}(T?)"/>
    public void MoveReferenceTo(Packet packet) => MoveReferenceTo(packet.RequiredPointer());

    /// <inheritdoc cref="AVPacket.flags"/>
    public bool HasFlag(PacketFlags flag) => (Flags & flag) == flag;

    //----------------------------------------------------------------------
    //
    //  ICloneable
    //
    //----------------------------------------------------------------------

    object ICloneable.Clone() => Clone();

    //----------------------------------------------------------------------
    //
    //  IDisposable
    //
    //----------------------------------------------------------------------

    public bool IsDisposed => _packet is null;

    /// <summary>
    /// Returns early when the pointer is already null; otherwise finalization is suppressed before
    /// DisposeCore runs, so the finalizer cannot release the packet again later.
    /// </summary>
    public void Dispose()
    {
        if (IsDisposed)
            return;

        GC.SuppressFinalize(this);
        DisposeCore();
    }
}
