/*
 * Writes 16-bit grayscale PNGs. The base class sends rows as they are, swapping byte pairs on
 * little-endian hosts; one shared instance is exposed.
 */
using System.Buffers;
using System.Runtime.CompilerServices;

namespace Dalledor.Imaging.Png;

internal sealed unsafe class Y16ImageEncoder
    : DirectPackedImageEncoder
{
    private Y16ImageEncoder()
        : base(16, png_h.C.PNG_COLOR_TYPE_GRAY)
    {
    }

    public static Y16ImageEncoder Instance { get; } = new Y16ImageEncoder();
}
