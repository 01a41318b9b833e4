using System;
using FFmpeg;

namespace Dalledor.FFmpeg;

// The packet operations over libavcodec's reference-counted AVPacket.
public sealed unsafe partial class Packet
{
    /// <summary>
    /// Makes <paramref name="destination"/> a new reference to this packet's data, dropping what it held.
    /// </summary>
    internal void CopyReferenceTo(AVPacket* destination)
    {
        var packet = SafeGetPointer();
        lib.avcodec.av_packet_unref(destination);
        Library.ThrowOnError(lib.avcodec.av_packet_ref(destination, packet));
    }

    /// <summary>
    /// Hands this packet's reference over to <paramref name="destination"/>; this packet is left blank.
    /// </summary>
    internal void MoveReferenceTo(AVPacket* destination)
    {
        var packet = SafeGetPointer();
        lib.avcodec.av_packet_unref(destination);
        lib.avcodec.av_packet_move_ref(destination, packet);
    }

    /// <summary>
    /// Drops the reference to the data and resets the fields, so the packet can be read into again.
    /// </summary>
    public void Unreference() => lib.avcodec.av_packet_unref(SafeGetPointer());

    /// <summary>
    /// A new packet that references the same data.
    /// </summary>
    public Packet Clone()
    {
        var clone = lib.avcodec.av_packet_clone(SafeGetPointer());
        if (clone == null)
            throw new OutOfMemoryException();

        return new Packet(clone, true);
    }

    private void DisposeCore()
    {
        var packet = _packet;
        _packet = null;

        if (_ownsPointer && packet != null)
            lib.avcodec.av_packet_free(&packet);
    }
}

public sealed unsafe partial class Packet
{
    /// <summary>
    /// Makes this packet a new reference to <paramref name="source"/>'s data.
    /// </summary>
    internal void CopyReferenceFrom(AVPacket* source)
    {
        var packet = SafeGetPointer();
        lib.avcodec.av_packet_unref(packet);
        Library.ThrowOnError(lib.avcodec.av_packet_ref(packet, source));
    }
}

public sealed unsafe partial class Packet
{
    /// <summary>
    /// Converts the packet's timestamps and duration from one time base to another (av_packet_rescale_ts).
    /// </summary>
    public void RescaleTimestamps(Rational from, Rational to)
        => lib.avcodec.av_packet_rescale_ts(SafeGetPointer(), from.ToNative(), to.ToNative());
}
