/*
 * Describes 8-bit RGB PNG output whose rows go to libpng unchanged through
 * DirectPackedImageEncoder, with the BGR flag passed as true; one shared instance is exposed.
 */
using System.Buffers;
using System.Runtime.CompilerServices;

namespace Dalledor.Imaging.Png;

internal sealed unsafe class BGR24ImageEncoder
    : DirectPackedImageEncoder
{
    private BGR24ImageEncoder()
        : base(8, png_h.C.PNG_COLOR_TYPE_RGB, true)
    {
    }

    public static BGR24ImageEncoder Instance { get; } = new BGR24ImageEncoder();
}
