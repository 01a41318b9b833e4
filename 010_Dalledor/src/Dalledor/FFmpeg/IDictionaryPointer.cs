using FFmpeg;

namespace Dalledor.FFmpeg;

/// <summary>
/// Where a <see cref="NativeDictionary"/> keeps its native dictionary: the field of the native object
/// that owns it.
/// </summary>
internal unsafe interface IDictionaryPointer
{
    AVDictionary* Pointer { get; set; }

    bool IsReadOnly { get; }
}
