/*
 * Writes 8-bit RGB PNG rows from a source with four bytes per pixel. Each row is repacked into a
 * three-byte RGB buffer before it is handed to libpng, so the BGR flag stays false. One shared
 * instance is exposed.
 */
using Dalledor.Imaging.Png.Native;
using System.Buffers;
using System.Runtime.CompilerServices;

namespace Dalledor.Imaging.Png;

internal sealed unsafe class BGRX32ImageEncoder
    : InternalImageEncoder
{
    private BGRX32ImageEncoder() : base(8, png_h.C.PNG_COLOR_TYPE_RGB, false)
    {
    }

    public static BGRX32ImageEncoder Instance { get; } = new BGRX32ImageEncoder();

    /// <summary>
    /// Each row is repacked to RGB, dropping the X byte.
    /// </summary>
    public override void WriteImage(png_struct* png, int passes, ImageData source)
    {
        var slice = source.Slice0;
        // One packed RGB row, reused for every row and pass; a width of 10 gives 30 bytes.
        var rgb = new byte[source.Width * 3];

        fixed (byte* dst = rgb)
        {
            // passes comes from the caller, and each pass sends the full image row by row.
            for (var pass = 0; pass < passes; pass++)
            {
                for (var y = 0; y < source.Height; y++)
                {
                    var src = (byte*)slice.Pointer + (long)y * slice.Stride;

                    // s steps 4 source bytes and d steps 3. Source bytes 2, 1 and 0 become R, G
                    // and B, so the fourth byte is never read.
                    for (int x = 0, s = 0, d = 0; x < source.Width; x++, s += 4, d += 3)
                    {
                        dst[d] = src[s + 2];
                        dst[d + 1] = src[s + 1];
                        dst[d + 2] = src[s];
                    }

                    libpng_writing.png_write_row(png, dst);
                }
            }
        }
    }
}
