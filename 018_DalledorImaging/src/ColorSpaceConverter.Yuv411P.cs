/*
 * Converts between packed BGR images (3 or 4 bytes per pixel) and planar images that keep one
 * chroma sample for every four horizontal luma samples on each row, in both directions, and also
 * converts grey input to the planar form. Each routine walks the rows with a separate stride for
 * every plane and handles whole groups of four pixels in an inner loop. It then finishes a row
 * tail of one to three pixels with unrolled code. Decoding turns each chroma pair into three
 * colour deltas once per group and adds them to each pixel's scaled luma. Encoding computes luma
 * per pixel and takes chroma from the group's averaged colour. All planes advance one row
 * together, so chroma row i always belongs to luma row i.
 */
using System.Runtime.CompilerServices;
using System.Security;

namespace Dalledor.Imaging
{
    public static partial class ColorSpaceConverter
    {
        /// <summary>
        /// Decodes to 3-byte BGR. Every luma row reads its own chroma row, so u and v must hold
        /// height rows of at least ceil(width / 4) bytes each.
        /// </summary>
        public static unsafe void YUV411P_to_BGR24(byte* y, int ystride, byte* u, int ustride, byte* v, int vstride,
            byte* rgb, int rgbStride, int width, int height)
        {
            var y0 = y;
            var rgb0 = rgb;
            // These are the pixels left after whole groups of four. For width 10 this is 2, so the
            // inner loop covers 8 pixels in two passes and the tail covers the last 2.
            var reminder = width % 4;
            // The row loop stops on pointer equality. This works because y0 moves by exactly
            // ystride on each pass and reaches yEnd after height rows; a height of 0 gives no rows
            // at all.
            var yEnd = y + ystride * height;
            while (y0 != yEnd)
            {
                var y1 = y0;
                // The inner loop's end leaves out the tail. A width below 4 skips the inner loop
                // entirely and goes straight to the tail, with u1 and v1 still at the start of the
                // row.
                var yEndX = y1 + width - reminder;
                var u1 = u;
                var v1 = v;
                var rgb1 = rgb0;
                while (y1 != yEndX)
                {
                    // Chroma is centred on zero by taking away 128, so a sample of 128 gives zero
                    // deltas and a grey pixel.
                    var cb = *u1 - 128;
                    var cr = *v1 - 128;
                    // The deltas depend only on chroma, so they are computed once and shared by
                    // all four pixels of the group. Red uses only Cr, blue only Cb, and green uses
                    // both.
                    var dr = YUVToRGB.RVMultiplier * cr;
                    var dg = YUVToRGB.GVMultiplier * cr + YUVToRGB.GUMultiplier * cb;
                    var db = YUVToRGB.BUMultiplier * cb;
                    // Each luma value is offset by 16 and then scaled. The four scaled terms and
                    // the shared deltas go to WriteBGRx4, which covers the group's 12 output
                    // bytes.
                    YUVToRGB.WriteBGRx4(rgb1, (*y1 - 16) * YUVToRGB.YMultiplier, (*(y1 + 1) - 16) * YUVToRGB.YMultiplier, (*(y1 + 2) - 16) * YUVToRGB.YMultiplier,
                        (*(y1 + 3) - 16) * YUVToRGB.YMultiplier, dr, dg, db);
                    // Luma moves 4 samples, chroma moves 1, and output moves 12 bytes (four 3-byte
                    // pixels).
                    y1 += 4;
                    u1++;
                    v1++;
                    rgb1 += 12;
                }

                // The tail uses the chroma sample just after the last whole group. For width 10
                // that is the third chroma byte of the row.
                if (reminder > 0)
                {
                    var cb = *u1 - 128;
                    var cr = *v1 - 128;
                    var dr = YUVToRGB.RVMultiplier * cr;
                    var dg = YUVToRGB.GVMultiplier * cr + YUVToRGB.GUMultiplier * cb;
                    var db = YUVToRGB.BUMultiplier * cb;
                    // Tail pixels are written one byte at a time in B, G, R order. Each byte is
                    // the fixed-point sum shifted down by YUVToRGB.RShiftAmount and clamped to
                    // 0..255.
                    var yval = (*y1 - 16) * YUVToRGB.YMultiplier;
                    *rgb1 = PixelColorUtils.ClampToByteRange((yval + db) >> YUVToRGB.RShiftAmount);
                    *(rgb1 + 1) = PixelColorUtils.ClampToByteRange((yval + dg) >> YUVToRGB.RShiftAmount);
                    *(rgb1 + 2) = PixelColorUtils.ClampToByteRange((yval + dr) >> YUVToRGB.RShiftAmount);
                    // The nesting lets a remainder of 2 write pixels 0 and 1, and a remainder of 3
                    // write pixels 0, 1 and 2, without a loop.
                    if (reminder > 1)
                    {
                        yval = (*(y1 + 1) - 16) * YUVToRGB.YMultiplier;
                        *(rgb1 + 3) = PixelColorUtils.ClampToByteRange((yval + db) >> YUVToRGB.RShiftAmount);
                        *(rgb1 + 4) = PixelColorUtils.ClampToByteRange((yval + dg) >> YUVToRGB.RShiftAmount);
                        *(rgb1 + 5) = PixelColorUtils.ClampToByteRange((yval + dr) >> YUVToRGB.RShiftAmount);
                        if (reminder > 2)
                        {
                            yval = (*(y1 + 2) - 16) * YUVToRGB.YMultiplier;
                            *(rgb1 + 6) = PixelColorUtils.ClampToByteRange((yval + db) >> YUVToRGB.RShiftAmount);
                            *(rgb1 + 7) = PixelColorUtils.ClampToByteRange((yval + dg) >> YUVToRGB.RShiftAmount);
                            *(rgb1 + 8) = PixelColorUtils.ClampToByteRange((yval + dr) >> YUVToRGB.RShiftAmount);
                        }
                    }
                }

                // Each plane pointer steps by its own stride, so padding can differ from plane to
                // plane.
                y0 += ystride;
                u += ustride;
                v += vstride;
                rgb0 += rgbStride;
            }
        }

        /// <summary>
        /// Decodes the same way as the 3-byte version but writes 4 bytes per pixel, with the fourth
        /// byte set to byte.MaxValue (255).
        /// </summary>
        public static unsafe void YUV411P_to_BGRX32(byte* y, int ystride, byte* u, int ustride, byte* v, int vstride,
            byte* rgb, int rgbStride, int width, int height)
        {
            var y0 = y;
            var rgb0 = rgb;
            var reminder = width % 4;
            var yEnd = y + ystride * height;
            while (y0 != yEnd)
            {
                var y1 = y0;
                var yEndX = y1 + width - reminder;
                var u1 = u;
                var v1 = v;
                var rgb1 = rgb0;
                while (y1 != yEndX)
                {
                    var cb = *u1 - 128;
                    var cr = *v1 - 128;
                    var dr = YUVToRGB.RVMultiplier * cr;
                    var dg = YUVToRGB.GVMultiplier * cr + YUVToRGB.GUMultiplier * cb;
                    var db = YUVToRGB.BUMultiplier * cb;
                    YUVToRGB.WriteBGRXx4(rgb1, (*y1 - 16) * YUVToRGB.YMultiplier, (*(y1 + 1) - 16) * YUVToRGB.YMultiplier, (*(y1 + 2) - 16) * YUVToRGB.YMultiplier,
                        (*(y1 + 3) - 16) * YUVToRGB.YMultiplier, dr, dg, db);
                    y1 += 4;
                    u1++;
                    v1++;
                    // A group of four 4-byte pixels takes 16 bytes.
                    rgb1 += 16;
                }

                if (reminder > 0)
                {
                    var cb = *u1 - 128;
                    var cr = *v1 - 128;
                    var dr = YUVToRGB.RVMultiplier * cr;
                    var dg = YUVToRGB.GVMultiplier * cr + YUVToRGB.GUMultiplier * cb;
                    var db = YUVToRGB.BUMultiplier * cb;
                    // Each tail pixel writes B, G, R and then 255, so the offsets go up by 4 per
                    // pixel instead of 3.
                    var yval = (*y1 - 16) * YUVToRGB.YMultiplier;
                    *rgb1 = PixelColorUtils.ClampToByteRange((yval + db) >> YUVToRGB.RShiftAmount);
                    *(rgb1 + 1) = PixelColorUtils.ClampToByteRange((yval + dg) >> YUVToRGB.RShiftAmount);
                    *(rgb1 + 2) = PixelColorUtils.ClampToByteRange((yval + dr) >> YUVToRGB.RShiftAmount);
                    *(rgb1 + 3) = byte.MaxValue;
                    if (reminder > 1)
                    {
                        yval = (*(y1 + 1) - 16) * YUVToRGB.YMultiplier;
                        *(rgb1 + 4) = PixelColorUtils.ClampToByteRange((yval + db) >> YUVToRGB.RShiftAmount);
                        *(rgb1 + 5) = PixelColorUtils.ClampToByteRange((yval + dg) >> YUVToRGB.RShiftAmount);
                        *(rgb1 + 6) = PixelColorUtils.ClampToByteRange((yval + dr) >> YUVToRGB.RShiftAmount);
                        *(rgb1 + 7) = byte.MaxValue;
                        if (reminder > 2)
                        {
                            yval = (*(y1 + 2) - 16) * YUVToRGB.YMultiplier;
                            *(rgb1 + 8) = PixelColorUtils.ClampToByteRange((yval + db) >> YUVToRGB.RShiftAmount);
                            *(rgb1 + 9) = PixelColorUtils.ClampToByteRange((yval + dg) >> YUVToRGB.RShiftAmount);
                            *(rgb1 + 10) = PixelColorUtils.ClampToByteRange((yval + dr) >> YUVToRGB.RShiftAmount);
                            *(rgb1 + 11) = byte.MaxValue;
                        }
                    }
                }

                y0 += ystride;
                u += ustride;
                v += vstride;
                rgb0 += rgbStride;
            }
        }

        /// <summary>
        /// Encodes 3-byte BGR into the planar form. The parameters rgb, y, u and v are used
        /// directly as row cursors and move one row per pass.
        /// </summary>
        public static unsafe void BGR24_to_YUV411P(byte* rgb, int rgbStride, byte* y, int ystride, byte* u, int ustride, byte* v, int vstride, int width, int height)
        {
            var reminder = width % 4;
            var rgbEnd = rgb + rgbStride * height;
            // This is the byte length of the whole groups in a row. Width 10 gives 3 * 8 = 24
            // bytes, leaving 2 pixels (6 bytes) for the tail.
            var ySize = 3 * (width - reminder);

            while (rgb != rgbEnd)
            {
                var rgb1 = rgb;
                var rgbEndX = rgb1 + ySize;
                var y1 = y;
                var u1 = u;
                var v1 = v;
                while (rgb1 != rgbEndX)
                {
                    // Within each pixel the source bytes are in B, G, R order, so the offsets are
                    // 0, 1, 2 and then 3 more for each following pixel.
                    var b0 = *(rgb1 + 0);
                    var g0 = *(rgb1 + 1);
                    var r0 = *(rgb1 + 2);
                    var b1 = *(rgb1 + 3);
                    var g1 = *(rgb1 + 4);
                    var r1 = *(rgb1 + 5);
                    var b2 = *(rgb1 + 6);
                    var g2 = *(rgb1 + 7);
                    var r2 = *(rgb1 + 8);
                    var b3 = *(rgb1 + 9);
                    var g3 = *(rgb1 + 10);
                    var r3 = *(rgb1 + 11);
                    *(y1 + 0) = RGBToYUV.GetY(r0, g0, b0);
                    *(y1 + 1) = RGBToYUV.GetY(r1, g1, b1);
                    *(y1 + 2) = RGBToYUV.GetY(r2, g2, b2);
                    *(y1 + 3) = RGBToYUV.GetY(r3, g3, b3);
                    // Chroma is taken from the group's mean colour, and the shift truncates it:
                    // red values 10, 11, 12 and 13 sum to 46, which gives 11.
                    var r = (r0 + r1 + r2 + r3) >> 2;
                    var g = (g0 + g1 + g2 + g3) >> 2;
                    var b = (b0 + b1 + b2 + b3) >> 2;
                    *u1 = RGBToYUV.GetU(r, g, b);
                    *v1 = RGBToYUV.GetV(r, g, b);
                    rgb1 += 12;
                    y1 += 4;
                    u1++;
                    v1++;
                }

                if (reminder > 0)
                {
                    // m counts the pixels actually in the tail, so the average divides by 1, 2 or
                    // 3 rather than by 4.
                    var m = 1;
                    var r = 0;
                    var g = 0;
                    var b = 0;
                    var b0 = *(rgb1 + 0);
                    var g0 = *(rgb1 + 1);
                    var r0 = *(rgb1 + 2);
                    r += r0;
                    g += g0;
                    b += b0;
                    *y1 = RGBToYUV.GetY(r0, g0, b0);
                    if (reminder > 1)
                    {
                        m += 1;
                        var b1 = *(rgb1 + 3);
                        var g1 = *(rgb1 + 4);
                        var r1 = *(rgb1 + 5);
                        r += r1;
                        g += g1;
                        b += b1;
                        *(y1 + 1) = RGBToYUV.GetY(r1, g1, b1);
                        if (reminder > 2)
                        {
                            m += 1;
                            var b2 = *(rgb1 + 6);
                            var g2 = *(rgb1 + 7);
                            var r2 = *(rgb1 + 8);
                            r += r2;
                            g += g2;
                            b += b2;
                            *(y1 + 2) = RGBToYUV.GetY(r2, g2, b2);
                        }
                    }
                    // Integer division truncates here as well: red values 10, 20 and 31 sum to 61
                    // and average to 20.
                    r /= m;
                    g /= m;
                    b /= m;
                    *u1 = RGBToYUV.GetU(r, g, b);
                    *v1 = RGBToYUV.GetV(r, g, b);
                }

                // rgb is itself the row pointer, so the outer loop ends when it reaches rgbEnd
                // after height strides.
                rgb += rgbStride;
                y += ystride;
                u += ustride;
                v += vstride;
            }
        }

        /// <summary>
        /// Encodes the same way as the 3-byte version but reads 4-byte pixels; the fourth byte of
        /// each pixel is never read.
        /// </summary>
        public static unsafe void BGRX32_to_YUV411P(byte* rgb, int rgbStride, byte* y, int ystride, byte* u, int ustride, byte* v, int vstride, int width, int height)
        {
            var reminder = width % 4;
            var rgbEnd = rgb + rgbStride * height;
            // Width 10 gives 4 * 8 = 32 bytes of whole groups, which leaves 8 bytes for the two
            // tail pixels.
            var ySize = 4 * (width - reminder);
            while (rgb != rgbEnd)
            {
                var rgb1 = rgb;
                var rgbEndX = rgb1 + ySize;
                var y1 = y;
                var u1 = u;
                var v1 = v;
                while (rgb1 != rgbEndX)
                {
                    var b0 = *(rgb1 + 0);
                    var g0 = *(rgb1 + 1);
                    var r0 = *(rgb1 + 2);
                    var b1 = *(rgb1 + 4);
                    var g1 = *(rgb1 + 5);
                    var r1 = *(rgb1 + 6);
                    var b2 = *(rgb1 + 8);
                    var g2 = *(rgb1 + 9);
                    var r2 = *(rgb1 + 10);
                    var b3 = *(rgb1 + 12);
                    var g3 = *(rgb1 + 13);
                    var r3 = *(rgb1 + 14);
                    *(y1 + 0) = RGBToYUV.GetY(r0, g0, b0);
                    *(y1 + 1) = RGBToYUV.GetY(r1, g1, b1);
                    *(y1 + 2) = RGBToYUV.GetY(r2, g2, b2);
                    *(y1 + 3) = RGBToYUV.GetY(r3, g3, b3);
                    var r = (r0 + r1 + r2 + r3) >> 2;
                    var g = (g0 + g1 + g2 + g3) >> 2;
                    var b = (b0 + b1 + b2 + b3) >> 2;
                    *u1 = RGBToYUV.GetU(r, g, b);
                    *v1 = RGBToYUV.GetV(r, g, b);
                    rgb1 += 16;
                    y1 += 4;
                    u1++;
                    v1++;
                }

                if (reminder > 0)
                {
                    var m = 1;
                    var r = 0;
                    var g = 0;
                    var b = 0;
                    var b0 = *(rgb1 + 0);
                    var g0 = *(rgb1 + 1);
                    var r0 = *(rgb1 + 2);
                    r += r0;
                    g += g0;
                    b += b0;
                    *y1 = RGBToYUV.GetY(r0, g0, b0);
                    if (reminder > 1)
                    {
                        m += 1;
                        var b1 = *(rgb1 + 4);
                        var g1 = *(rgb1 + 5);
                        var r1 = *(rgb1 + 6);
                        r += r1;
                        g += g1;
                        b += b1;
                        *(y1 + 1) = RGBToYUV.GetY(r1, g1, b1);
                        if (reminder > 2)
                        {
                            m += 1;
                            var b2 = *(rgb1 + 8);
                            var g2 = *(rgb1 + 9);
                            var r2 = *(rgb1 + 10);
                            r += r2;
                            g += g2;
                            b += b2;
                            *(y1 + 2) = RGBToYUV.GetY(r2, g2, b2);
                        }
                    }
                    r /= m;
                    g /= m;
                    b /= m;
                    *u1 = RGBToYUV.GetU(r, g, b);
                    *v1 = RGBToYUV.GetV(r, g, b);
                }

                rgb += rgbStride;
                y += ystride;
                u += ustride;
                v += vstride;
            }
        }

        /// <summary>
        /// The luma plane is copied from the grey input through Y8_to_Y8. Both chroma planes are
        /// filled with 128, which the decoders turn into zero colour deltas.
        /// </summary>
        public static unsafe void Y8_to_YUV411P(byte* src, int srcStride, byte* y, int ystride, byte* u, int ustride, byte* v, int vstride, int width, int height)
        {
            Y8_to_Y8(src, srcStride, y, ystride, width, height);
            // The chroma width passed to Fill comes from PixelColorUtils.Reduce with factor 4. The
            // height is not reduced, because each luma row has its own chroma row.
            width = PixelColorUtils.Reduce(width, 4);
            PixelColorUtils.Fill(u, ustride, width, height, 128);
            PixelColorUtils.Fill(v, vstride, width, height, 128);
        }

        /// <summary>
        /// Same as the 8-bit grey case, but the luma plane takes the high byte of each 16-bit
        /// sample through Y16_to_Y8.
        /// </summary>
        public static unsafe void Y16_to_YUV411P(byte* src, int srcStride, byte* y, int ystride, byte* u, int ustride, byte* v, int vstride, int width, int height)
        {
            Y16_to_Y8(src, srcStride, y, ystride, width, height);
            width = PixelColorUtils.Reduce(width, 4);
            PixelColorUtils.Fill(u, ustride, width, height, 128);
            PixelColorUtils.Fill(v, vstride, width, height, 128);
        }
    }
}
