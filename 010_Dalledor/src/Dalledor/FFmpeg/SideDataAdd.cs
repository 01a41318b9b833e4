using System;
using FFmpeg;

namespace Dalledor.FFmpeg;

// Adding side data (av_packet_new_side_data, av_stream_new_side_data): FFmpeg allocates the
// zeroed block of the given size, which the caller then fills.

public sealed unsafe partial class PacketSideDataCollection
{
    public override PacketSideData Add(PacketSideDataType type, int size)
    {
        Verify.Argument.IsNotNegative(size, nameof(size));
        Verify.State.IsNotDisposed(Packet, Packet.IsDisposed, "Packet is disposed.");

        var data = lib.avcodec.av_packet_new_side_data(Packet.Pointer, (AVPacketSideDataType)type, (nuint)size);
        if (data == null)
            throw new OutOfMemoryException();

        return new PacketSideData((nint)data, size, type);
    }
}

public partial class MediaStreamSideDataCollection
{
    public override unsafe PacketSideData Add(PacketSideDataType type, int size)
    {
        Verify.Argument.IsNotNegative(size, nameof(size));
        Verify.State.IsNotDisposed(Stream.FormatContext, Stream.FormatContext.IsDisposed,
            "Associated " + nameof(FormatContext) + " is disposed.");

        var data = lib.avformat.av_stream_new_side_data(Stream.Pointer, (AVPacketSideDataType)type, (nuint)size);
        if (data == null)
            throw new OutOfMemoryException();

        return new PacketSideData((nint)data, size, type);
    }
}
