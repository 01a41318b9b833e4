/*
 * Turns YUV sources into 8-bit RGB PNG rows. Luma comes from plane 0 and chroma from the
 * subclass's SampleUV. Each pixel is converted with integer arithmetic into a reused row buffer,
 * and the row is then written to libpng.
 */
using Dalledor.Imaging.Png.Native;
using System.Runtime.CompilerServices;

namespace Dalledor.Imaging.Png;

internal abstract unsafe class YUVImageEncoder
    : InternalImageEncoder
{
    /// <summary>
    /// Fixed-point coefficients scaled by 2^13; the shift in ToComponent undoes the scaling.
    /// </summary>
    protected static class YUV_to_RGB
    {
        public const int RShiftAmount = 13;

        public const int YMultiplier = 0x253f;
        public const int YOffset = -16;

        public const int UOffset = -128;
        public const int VOffset = -128;

        public const int RVMultiplier = 0x3312;
        public const int GVMultiplier = -0x1a04;
        public const int GUMultiplier = -0xc83;
        public const int BUMultiplier = 0x4093;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected static byte ToComponent(int y, int c)
    {
        // >> on a negative int keeps the sign, so negative sums clamp to 0. Y = 235 with neutral
        // chroma gives 219 * 9535 >> 13 = 254.
        return ClampToByteRange((y + c) >> YUV_to_RGB.RShiftAmount);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected static int SampleY(byte value)
    {
        const int offset = YUV_to_RGB.YOffset;
        const int multiplier = YUV_to_RGB.YMultiplier;

        // Luma 16 maps to 0, so with neutral chroma (U = V = 128) every channel comes out as 0.
        return (value + offset) * multiplier;
    }

    protected YUVImageEncoder()
        : base(8, png_h.C.PNG_COLOR_TYPE_RGB, false)
    {
    }

    /// <summary>
    /// Gives the U and V samples of pixel (x, y) of source.
    /// </summary>
    protected abstract void SampleUV(ImageData source, int x, int y, out byte u, out byte v);

    /// <summary>
    /// Each row is converted to RGB with the fixed-point coefficients above.
    /// </summary>
    public override void WriteImage(png_struct* png, int passes, ImageData source)
    {
        var luma = source.Slice0;
        // Three bytes per pixel, allocated once and refilled for every row of every pass.
        var rgb = new byte[source.Width * 3];

        fixed (byte* dst = rgb)
        {
            for (var pass = 0; pass < passes; pass++)
            {
                for (var y = 0; y < source.Height; y++)
                {
                    var yRow = (byte*)luma.Pointer + (long)y * luma.Stride;

                    for (int x = 0, d = 0; x < source.Width; x++, d += 3)
                    {
                        // Called for each pixel, so a subsampled chroma sample is read again for
                        // every pixel that shares it.
                        SampleUV(source, x, y, out var u, out var v);

                        var yy = SampleY(yRow[x]);
                        var cu = u + YUV_to_RGB.UOffset;
                        var cv = v + YUV_to_RGB.VOffset;

                        // Written in R, G, B order, matching the false BGR flag. Y = 16 with V =
                        // 255 gives red = 127 * 13074 >> 13 = 202.
                        dst[d] = ToComponent(yy, YUV_to_RGB.RVMultiplier * cv);
                        dst[d + 1] = ToComponent(yy, YUV_to_RGB.GUMultiplier * cu + YUV_to_RGB.GVMultiplier * cv);
                        dst[d + 2] = ToComponent(yy, YUV_to_RGB.BUMultiplier * cu);
                    }

                    libpng_writing.png_write_row(png, dst);
                }
            }
        }
    }
}
