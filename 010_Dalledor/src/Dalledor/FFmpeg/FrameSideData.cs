using FFmpeg;

namespace Dalledor.FFmpeg;

/// <summary>
/// Represents an additional data associated with a <see cref="Frame"/>.
/// </summary>
public unsafe struct FrameSideData
{
    private readonly AVFrameSideData* _sideData;
    /// <summary>
    /// Created on first access and cached; because this is a struct, the cache lives only in the
    /// copy whose Metadata was read.
    /// </summary>
    private NativeDictionary? _metadata;

    internal FrameSideData(AVFrameSideData* sideData)
    {
        _sideData = sideData;
        _metadata = null;
    }

    internal AVFrameSideData* Pointer => _sideData;

    /// <summary>
    /// Gets the native pointer to the data buffer.
    /// </summary>
    public nint Data => (nint) _sideData->data;

    /// <summary>
    /// Gets the side data size.
    /// </summary>
    public int Size => (int) _sideData->size;

    /// <summary>
    /// Gets the side data type.
    /// </summary>
    public FrameSideDataType Type => (FrameSideDataType) _sideData->type;

    /// <summary>
    /// Gets the metadata for the current frame side data where the key is the option's name
    /// and value is the option's value.
    /// </summary>
    public NativeDictionary Metadata
        => _metadata ??= new NativeDictionary(new FrameSideDataMetadataPointer(_sideData), false);
}
