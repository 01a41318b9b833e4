/*
 * Writes rows to libpng straight from the source's first plane, for formats whose memory layout
 * already matches the PNG row. Subclasses choose the bit depth, colour type and BGR flag through
 * the constructor.
 */
using Dalledor.Imaging.Png.Native;
using System;
namespace Dalledor.Imaging.Png;

internal unsafe class DirectPackedImageEncoder : InternalImageEncoder
{
    public DirectPackedImageEncoder(int bitDepth = 8, int colorType = png_h.C.PNG_COLOR_TYPE_RGB, bool setBGR = false)
        : base(bitDepth, colorType, setBGR)
    {
    }

    /// <summary>
    /// Rows go to libpng as they are; 16-bit samples are swapped to PNG's big-endian order first.
    /// </summary>
    public override void WriteImage(png_struct* png, int passes, ImageData source)
    {
        var slice = source.Slice0;
        // Bytes per row, rounded up. RGB counts three samples per pixel and any other colour type
        // counts one. Width 5 at 8-bit RGB gives (120 + 7) / 8 = 15; width 3 at 16-bit gray gives
        // 6.
        var rowBytes = (source.Width * BitDepth * (ColorType == png_h.C.PNG_COLOR_TYPE_RGB ? 3 : 1) + 7) / 8;
        // Only 16-bit data on a little-endian host needs a scratch row; all other rows go out as
        // they lie in memory.
        var swapped = BitDepth == 16 && BitConverter.IsLittleEndian ? new byte[rowBytes] : null;

        for (var pass = 0; pass < passes; pass++)
        {
            for (var y = 0; y < source.Height; y++)
            {
                var row = (byte*)slice.Pointer + (long)y * slice.Stride;

                if (swapped == null)
                {
                    libpng_writing.png_write_row(png, row);
                    continue;
                }

                fixed (byte* dst = swapped)
                {
                    // Swaps each byte pair so that the 16-bit samples become big-endian.
                    for (var i = 0; i + 1 < rowBytes; i += 2)
                    {
                        dst[i] = row[i + 1];
                        dst[i + 1] = row[i];
                    }

                    libpng_writing.png_write_row(png, dst);
                }
            }
        }
    }
}
