/*
 * Writes 8-bit grayscale PNGs with rows taken unchanged from the source's first plane; one shared
 * instance is exposed.
 */
using System.Buffers;
using System.Runtime.CompilerServices;

namespace Dalledor.Imaging.Png;

internal sealed unsafe class Y8ImageEncoder
    : DirectPackedImageEncoder
{
    private Y8ImageEncoder()
        : base(8, png_h.C.PNG_COLOR_TYPE_GRAY)
    {
    }

    public static Y8ImageEncoder Instance { get; } = new Y8ImageEncoder();
}
