/*
 * Managed view of a native pixel-format descriptor. Name, aliases and the component list are read
 * once in the constructor and kept, while the chroma shifts and flags are read from the native
 * struct on every access.
 */
using FFmpeg;

namespace Dalledor.FFmpeg;

public unsafe class PixelFormatDescriptor
{
    private readonly AVPixFmtDescriptor* _descriptor;

    internal PixelFormatDescriptor(AVPixFmtDescriptor* descriptor)
    {
        _descriptor = descriptor;

        // The name is required from the shared string lookup; aliases are split from the native
        // comma-separated alias field.
        Name = Library.StringsLookup.GetRequiredWrapper(descriptor->name);
        Aliases = Utility.ReadCSV(descriptor->alias);
        // The native struct has fixed comp0 to comp3 fields, so the count picks how many to wrap:
        // 3 yields comp0, comp1 and comp2, and any count outside 1 to 4 gives an empty list.
        Components = descriptor->nb_components switch
        {
            1 => [new(descriptor->comp0)],
            2 => [new(descriptor->comp0), new(descriptor->comp1)],
            3 => [new(descriptor->comp0), new(descriptor->comp1), new(descriptor->comp2)],
            4 => [new(descriptor->comp0), new(descriptor->comp1), new(descriptor->comp2), new(descriptor->comp3)],
            _ => [],
        };
    }

    internal AVPixFmtDescriptor* Pointer => _descriptor;

    /// <inheritdoc cref="AVPixFmtDescriptor.name"/>
    public string Name { get; }

    /// <inheritdoc cref="AVPixFmtDescriptor.alias"/>
    public IReadOnlyList<string> Aliases { get; }

    /// <inheritdoc cref="AVPixFmtDescriptor.comp0"/> <inheritdoc cref="AVPixFmtDescriptor.comp1"/>
    public IReadOnlyList<ComponentDescriptor> Components { get; }

    /// <inheritdoc cref="AVPixFmtDescriptor.log2_chroma_w"/>
    public byte Log2ChromaW => _descriptor->log2_chroma_w;

    /// <inheritdoc cref="AVPixFmtDescriptor.log2_chroma_h"/>
    public byte Log2ChromaH => _descriptor->log2_chroma_h;

    /// <inheritdoc cref="AVPixFmtDescriptor.flags"/>
    public PixelFormatFlags Flags => (PixelFormatFlags)_descriptor->flags;

    /// <inheritdoc cref="AVPixFmtDescriptor.flags"/>
    public bool HasFlag(PixelFormatFlags flag) => (Flags & flag) == flag;

    public override string ToString() => Name;
}
