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

public abstract unsafe partial class PacketSideDataCollectionBase
{
    /// <summary>
    /// Reads the first side data of the type through <paramref name="extract"/>; false when there is none.
    /// </summary>
    private bool TryGetDataCore<T>(AVPacketSideDataType type, delegate*<AVPacketSideData*, T> extract, out T value)
    {
        var data = TryFindDataCore(type);
        if (data is null)
        {
            value = default!;
            return false;
        }

        value = extract(data);
        return true;
    }
}

public partial class FrameSideDataCollection
{
    /// <summary>
    /// The frame's side data of the type (av_frame_get_side_data), or null.
    /// </summary>
    private unsafe AVFrameSideData* TryFindDataCore(AVFrameSideDataType type)
    {
        Verify.State.IsNotDisposed(_frame, _frame.IsDisposed, "Frame is disposed.");
        return lib.avutil.av_frame_get_side_data(_frame.Pointer, type);
    }

    /// <summary>
    /// Reads the frame's side data of the type through <paramref name="extract"/>; false when there is none.
    /// </summary>
    private unsafe bool TryGetDataCore<T>(AVFrameSideDataType type, delegate*<AVFrameSideData*, T> extract, out T value)
    {
        var data = TryFindDataCore(type);
        if (data == null)
        {
            value = default!;
            return false;
        }

        value = extract(data);
        return true;
    }
}
