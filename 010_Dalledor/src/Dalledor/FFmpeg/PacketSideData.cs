/*
 * Immutable snapshot of one native side-data entry: the payload address, its size and its type
 * tag, copied from an AVPacketSideData given by pointer or by value, or passed in directly. Only
 * the address is kept, not the bytes, so Data points into the memory the native entry used, and
 * the size is narrowed to int by an explicit cast.
 */
using FFmpeg;

namespace Dalledor.FFmpeg;

/// <summary>Represents the auxiliary packet data.</summary>
public struct PacketSideData
{
    internal unsafe PacketSideData(AVPacketSideData* sideData)
    {
        Data = (nint)sideData->data;
        Size = (int)sideData->size;
        Type = (PacketSideDataType)sideData->type;
    }

    internal unsafe PacketSideData(AVPacketSideData sideData)
    {
        Data = (nint)sideData.data;
        Size = (int)sideData.size;
        Type = (PacketSideDataType)sideData.type;
    }

    internal PacketSideData(nint data, int size, PacketSideDataType type)
    {
        Data = data;
        Size = size;
        Type = type;
    }

    /// <inheritdoc cref="AVPacketSideData.data"/>
    public nint Data { get; }

    /// <inheritdoc cref="AVPacketSideData.size"/>
    public int Size { get; }

    /// <inheritdoc cref="AVPacketSideData.type"/>
    public PacketSideDataType Type { get; }
}
