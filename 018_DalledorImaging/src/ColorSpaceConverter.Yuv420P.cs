/*
 * Registers and implements conversions between packed 3- or 4-byte BGR and planar images that keep
 * one chroma sample per 2x2 block of pixels, and between grey and that planar form. Decoders
 * handle two luma rows at a time and share each chroma sample across a 2x2 block. They then handle
 * an odd last column in each row pair and an odd last row on its own. Encoders follow the same
 * pattern, computing luma per pixel and chroma from each block's average colour. Partial blocks at
 * the right and bottom edges are averaged over only the pixels they contain. Chroma pointers
 * advance one row for every pair of luma rows.
 */
using System.Runtime.CompilerServices;
using System.Security;

namespace Dalledor.Imaging
{
    public static partial class ColorSpaceConverter
    {
        /// <summary>
        /// Adds this format's entries to the converter table: a copy to itself, conversions to
        /// grey, and decoders and encoders for both BGR layouts. Each decoder or encoder is wrapped
        /// in the delegate type that matches its signature, planar-to-packed or packed-to-planar.
        /// </summary>
        private static unsafe void RegisterYUV420PConverters()
        {
            var yuv420p = ImageDataFormat.YUV420P;
            // Copying to the same format reuses CopyPlanarImage, and the grey outputs reuse the
            // grey routines Y8_to_Y8 and Y8_to_Y16.
            RegisterConverter(yuv420p, yuv420p, CopyPlanarImage);
            RegisterConverter(yuv420p, ImageDataFormat.Y8, Y8_to_Y8);
            RegisterConverter(yuv420p, ImageDataFormat.Y16, Y8_to_Y16);
            RegisterConverter(yuv420p, ImageDataFormat.BGR24, new UnsafePlanarToPackedConversionDelegate(YUV420P_to_BGR24));
            RegisterConverter(yuv420p, ImageDataFormat.BGRX32, new UnsafePlanarToPackedConversionDelegate(YUV420P_to_BGRX32));

            RegisterConverter(ImageDataFormat.Y8, yuv420p, new UnsafePackedToPlanarConversionDelegate(Y8_to_YUV420P));
            RegisterConverter(ImageDataFormat.Y16, yuv420p, new UnsafePackedToPlanarConversionDelegate(Y16_to_YUV420P));
            RegisterConverter(ImageDataFormat.BGR24, yuv420p, new UnsafePackedToPlanarConversionDelegate(BGR24_to_YUV420P));
            RegisterConverter(ImageDataFormat.BGRX32, yuv420p, new UnsafePackedToPlanarConversionDelegate(BGRX32_to_YUV420P));
        }

        /// <summary>
        /// Decodes to 3-byte BGR two rows at a time.
        /// </summary>
        public static unsafe void YUV420P_to_BGR24(byte* y, int ystride, byte* u, int ustride, byte* v, int vstride, byte* rgb, int rgbStride, int width, int height)
        {
            var y0 = y;
            // y1 and rgb1 point at the second row of each pair.
            var y1 = y0 + ystride;
            var rgb0 = rgb;
            var rgb1 = rgb0 + rgbStride;
            // An odd height leaves one row for the code after the pair loop. An odd width leaves
            // one column for the tail of each row pair.
            var reminderY = height % 2;
            var reminderX = width % 2;
            // yEnd is computed with the single stride, before the strides are doubled. Since
            // height - reminderY is always even, two-row steps land on yEnd exactly; for height 5
            // the loop runs twice and stops at row 4.
            var yEnd = y + ystride * (height - reminderY);
            // From here on, the strides step over a pair of rows.
            ystride <<= 1;
            rgbStride <<= 1;
            while (y0 != yEnd)
            {
                var y00 = y0;
                var y01 = y1;
                var yeX = y00 + width - reminderX;
                var u1 = u;
                var v1 = v;
                var rgb00 = rgb0;
                var rgb11 = rgb1;
                while (y00 != yeX)
                {
                    // One chroma sample serves four pixels: two in the upper row and two in the
                    // lower row.
                    var cb = *u1 - 128;
                    var cr = *v1 - 128;
                    var dr = YUVToRGB.RVMultiplier * cr;
                    var dg = YUVToRGB.GVMultiplier * cr + YUVToRGB.GUMultiplier * cb;
                    var db = YUVToRGB.BUMultiplier * cb;
                    // Both rows use the same deltas, and each row gets 6 bytes for its pixel pair.
                    YUVToRGB.WriteBGRx2(rgb00, (*y00 - 16) * YUVToRGB.YMultiplier, (*(y00 + 1) - 16) * YUVToRGB.YMultiplier, dr,
                        dg, db);
                    YUVToRGB.WriteBGRx2(rgb11, (*y01 - 16) * YUVToRGB.YMultiplier, (*(y01 + 1) - 16) * YUVToRGB.YMultiplier,
                        dr, dg, db);
                    y00 += 2;
                    y01 += 2;
                    u1++;
                    v1++;
                    rgb00 += 6;
                    rgb11 += 6;
                }

                // For an odd width, the last column of both rows uses the next chroma sample, with
                // one pixel per row.
                if (reminderX > 0)
                {
                    var cb = *u1 - 128;
                    var cr = *v1 - 128;
                    var dr = YUVToRGB.RVMultiplier * cr;
                    var dg = YUVToRGB.GVMultiplier * cr + YUVToRGB.GUMultiplier * cb;
                    var db = YUVToRGB.BUMultiplier * cb;
                    YUVToRGB.WriteBGRx1(rgb00, (*y00 - 16) * YUVToRGB.YMultiplier, dr, dg, db);
                    YUVToRGB.WriteBGRx1(rgb11, (*y01 - 16) * YUVToRGB.YMultiplier, dr, dg, db);
                }

                y0 += ystride;
                y1 += ystride;
                // Chroma moves one row per luma pair, using its own stride, which is not doubled.
                u += ustride;
                v += vstride;
                rgb0 += rgbStride;
                rgb1 += rgbStride;
            }

            // For an odd height, y0, rgb0, u and v already point at the last luma row, the last
            // output row and the next chroma row, which this lone row uses. For example, with
            // width 5 and height 3, rows 0 and 1 use chroma row 0 and row 2 uses chroma row 1,
            // each holding 3 samples.
            if (reminderY > 0)
            {
                var y00 = y0;
                var yeX = y00 + width - reminderX;
                var u1 = u;
                var v1 = v;
                var rgb00 = rgb0;
                // Each horizontal pair in the lone row takes one chroma sample.
                while (y00 != yeX)
                {
                    var cb = *u1 - 128;
                    var cr = *v1 - 128;
                    var dr = YUVToRGB.RVMultiplier * cr;
                    var dg = YUVToRGB.GVMultiplier * cr + YUVToRGB.GUMultiplier * cb;
                    var db = YUVToRGB.BUMultiplier * cb;
                    YUVToRGB.WriteBGRx2(rgb00, (*y00 - 16) * YUVToRGB.YMultiplier, (*(y00 + 1) - 16) * YUVToRGB.YMultiplier, dr,
                        dg, db);
                    y00 += 2;
                    u1++;
                    v1++;
                    rgb00 += 6;
                }

                // This is the bottom-right corner pixel, reached only when both width and height
                // are odd.
                if (reminderX > 0)
                {
                    var cb = *u1 - 128;
                    var cr = *v1 - 128;
                    var dr = YUVToRGB.RVMultiplier * cr;
                    var dg = YUVToRGB.GVMultiplier * cr + YUVToRGB.GUMultiplier * cb;
                    var db = YUVToRGB.BUMultiplier * cb;
                    YUVToRGB.WriteBGRx1(rgb00, (*y00 - 16) * YUVToRGB.YMultiplier, dr, dg, db);
                }
            }
        }

        /// <summary>
        /// Decodes the same way as the 3-byte version, but writes 4-byte pixels through the BGRX
        /// helpers, 8 bytes per pixel pair.
        /// </summary>
        public static unsafe void YUV420P_to_BGRX32(byte* y, int ystride, byte* u, int ustride, byte* v, int vstride, byte* rgb, int rgbStride, int width, int height)
        {
            var y0 = y;
            var y1 = y0 + ystride;
            var rgb0 = rgb;
            var rgb1 = rgb0 + rgbStride;
            var reminderY = height % 2;
            var reminderX = width % 2;
            var yEnd = y + ystride * (height - reminderY);
            ystride <<= 1;
            rgbStride <<= 1;
            while (y0 != yEnd)
            {
                var y00 = y0;
                var y01 = y1;
                var yeX = y00 + width - reminderX;
                var u1 = u;
                var v1 = v;
                var rgb00 = rgb0;
                var rgb11 = rgb1;
                while (y00 != yeX)
                {
                    var cb = *u1 - 128;
                    var cr = *v1 - 128;
                    var dr = YUVToRGB.RVMultiplier * cr;
                    var dg = YUVToRGB.GVMultiplier * cr + YUVToRGB.GUMultiplier * cb;
                    var db = YUVToRGB.BUMultiplier * cb;
                    YUVToRGB.WriteBGRXx2(rgb00, (*y00 - 16) * YUVToRGB.YMultiplier, (*(y00 + 1) - 16) * YUVToRGB.YMultiplier, dr,
                        dg, db);
                    YUVToRGB.WriteBGRXx2(rgb11, (*y01 - 16) * YUVToRGB.YMultiplier, (*(y01 + 1) - 16) * YUVToRGB.YMultiplier,
                        dr, dg, db);
                    y00 += 2;
                    y01 += 2;
                    u1++;
                    v1++;
                    rgb00 += 8;
                    rgb11 += 8;
                }

                if (reminderX > 0)
                {
                    var cb = *u1 - 128;
                    var cr = *v1 - 128;
                    var dr = YUVToRGB.RVMultiplier * cr;
                    var dg = YUVToRGB.GVMultiplier * cr + YUVToRGB.GUMultiplier * cb;
                    var db = YUVToRGB.BUMultiplier * cb;
                    YUVToRGB.WriteBGRXx1(rgb00, (*y00 - 16) * YUVToRGB.YMultiplier, dr, dg, db);
                    YUVToRGB.WriteBGRXx1(rgb11, (*y01 - 16) * YUVToRGB.YMultiplier, dr, dg, db);
                }

                y0 += ystride;
                y1 += ystride;
                u += ustride;
                v += vstride;
                rgb0 += rgbStride;
                rgb1 += rgbStride;
            }

            if (reminderY > 0)
            {
                var y00 = y0;
                var yeX = y00 + width - reminderX;
                var u1 = u;
                var v1 = v;
                var rgb00 = rgb0;
                while (y00 != yeX)
                {
                    var cb = *u1 - 128;
                    var cr = *v1 - 128;
                    var dr = YUVToRGB.RVMultiplier * cr;
                    var dg = YUVToRGB.GVMultiplier * cr + YUVToRGB.GUMultiplier * cb;
                    var db = YUVToRGB.BUMultiplier * cb;
                    YUVToRGB.WriteBGRXx2(rgb00, (*y00 - 16) * YUVToRGB.YMultiplier, (*(y00 + 1) - 16) * YUVToRGB.YMultiplier, dr,
                        dg, db);
                    y00 += 2;
                    u1++;
                    v1++;
                    rgb00 += 8;
                }

                if (reminderX > 0)
                {
                    var cb = *u1 - 128;
                    var cr = *v1 - 128;
                    var dr = YUVToRGB.RVMultiplier * cr;
                    var dg = YUVToRGB.GVMultiplier * cr + YUVToRGB.GUMultiplier * cb;
                    var db = YUVToRGB.BUMultiplier * cb;
                    YUVToRGB.WriteBGRXx1(rgb00, (*y00 - 16) * YUVToRGB.YMultiplier, dr, dg, db);
                }
            }
        }

        /// <summary>
        /// Encodes 3-byte BGR into the planar form. The parameters rgb, y, u and v act as cursors
        /// over row pairs.
        /// </summary>
        public static unsafe void BGR24_to_YUV420P(byte* rgb, int rgbStride, byte* y, int ystride, byte* u, int ustride,
            byte* v, int vstride, int width, int height)
        {
            var reminderY = height % 2;
            var reminderX = width % 2;
            // The loop ends at the last complete pair of rows. rgbEndX is a byte count: width 5
            // gives 3 * 4 = 12 bytes, which covers two 2x2 blocks.
            var rgbEnd = rgb + rgbStride * (height - reminderY);
            var rgbEndX = 3 * (width - reminderX);
            while (rgb != rgbEnd)
            {
                var rgb00 = rgb;
                // rgb01 reaches the second row of the pair using the original, undoubled stride.
                var rgb01 = rgb00 + rgbStride;
                var rgbEndX0 = rgb00 + rgbEndX;
                var y0 = y;
                var y1 = y0 + ystride;
                var u1 = u;
                var v1 = v;
                while (rgb00 != rgbEndX0)
                {
                    var b00 = *(rgb00 + 0);
                    var g00 = *(rgb00 + 1);
                    var r00 = *(rgb00 + 2);
                    var b01 = *(rgb00 + 3);
                    var g01 = *(rgb00 + 4);
                    var r01 = *(rgb00 + 5);
                    var b10 = *(rgb01 + 0);
                    var g10 = *(rgb01 + 1);
                    var r10 = *(rgb01 + 2);
                    var b11 = *(rgb01 + 3);
                    var g11 = *(rgb01 + 4);
                    var r11 = *(rgb01 + 5);
                    *(y0 + 0) = RGBToYUV.GetY(r00, g00, b00);
                    *(y0 + 1) = RGBToYUV.GetY(r01, g01, b01);
                    *(y1 + 0) = RGBToYUV.GetY(r10, g10, b10);
                    *(y1 + 1) = RGBToYUV.GetY(r11, g11, b11);
                    // Block average example: red values 100, 101, 102 and 104 sum to 407, and 407
                    // >> 2 gives 101.
                    var r = (r00 + r01 + r10 + r11) >> 2;
                    var g = (g00 + g01 + g10 + g11) >> 2;
                    var b = (b00 + b01 + b10 + b11) >> 2;
                    *u1 = RGBToYUV.GetU(r, g, b);
                    *v1 = RGBToYUV.GetV(r, g, b);
                    rgb00 += 6;
                    rgb01 += 6;
                    y0 += 2;
                    y1 += 2;
                    u1++;
                    v1++;
                }

                // For an odd width, the last column forms a 1x2 block. Its chroma comes from the
                // vertical average with a shift of 1, so 100 and 103 give 101.
                if (reminderX > 0)
                {
                    var b00 = *(rgb00 + 0);
                    var g00 = *(rgb00 + 1);
                    var r00 = *(rgb00 + 2);
                    var b01 = *(rgb01 + 0);
                    var g01 = *(rgb01 + 1);
                    var r01 = *(rgb01 + 2);
                    *y0 = RGBToYUV.GetY(r00, g00, b00);
                    *y1 = RGBToYUV.GetY(r01, g01, b01);
                    var r = (r00 + r01) >> 1;
                    var g = (g00 + g01) >> 1;
                    var b = (b00 + b01) >> 1;
                    *u1 = RGBToYUV.GetU(r, g, b);
                    *v1 = RGBToYUV.GetV(r, g, b);
                }

                // The source and luma pointers skip two rows, while chroma moves one.
                rgb += rgbStride << 1;
                y += ystride << 1;
                u += ustride;
                v += vstride;
            }

            // For an odd height, the lone last row is averaged in horizontal pairs and writes the
            // chroma row the loop left u and v on.
            if (reminderY > 0)
            {
                var rgbEndX0 = rgb + rgbEndX;
                var y0 = y;
                var u1 = u;
                var v1 = v;
                while (rgb != rgbEndX0)
                {
                    var b00 = *(rgb + 0);
                    var g00 = *(rgb + 1);
                    var r00 = *(rgb + 2);
                    var b01 = *(rgb + 3);
                    var g01 = *(rgb + 4);
                    var r01 = *(rgb + 5);
                    *(y0 + 0) = RGBToYUV.GetY(r00, g00, b00);
                    *(y0 + 1) = RGBToYUV.GetY(r01, g01, b01);
                    var r = (r00 + r01) >> 1;
                    var g = (g00 + g01) >> 1;
                    var b = (b00 + b01) >> 1;
                    *u1 = RGBToYUV.GetU(r, g, b);
                    *v1 = RGBToYUV.GetV(r, g, b);
                    rgb += 6;
                    y0 += 2;
                    u1++;
                    v1++;
                }

                // The corner pixel has no partner, so its own colour gives its chroma directly.
                if (reminderX > 0)
                {
                    var b00 = *(rgb + 0);
                    var g00 = *(rgb + 1);
                    var r00 = *(rgb + 2);
                    *y0 = RGBToYUV.GetY(r00, g00, b00);
                    *u1 = RGBToYUV.GetU(r00, g00, b00);
                    *v1 = RGBToYUV.GetV(r00, g00, b00);
                }
            }
        }

        /// <summary>
        /// Encodes the same way as the 3-byte version but reads 4-byte pixels; the fourth byte is
        /// never read.
        /// </summary>
        public static unsafe void BGRX32_to_YUV420P(byte* rgb, int rgbStride, byte* y, int ystride, byte* u, int ustride,
            byte* v, int vstride, int width, int height)
        {
            var reminderY = height % 2;
            var reminderX = width % 2;
            var rgbEnd = rgb + rgbStride * (height - reminderY);
            // Width 5 gives 4 * 4 = 16 bytes of whole pairs per row.
            var rgbEndX = 4 * (width - reminderX);
            while (rgb != rgbEnd)
            {
                var rgb00 = rgb;
                var rgb01 = rgb00 + rgbStride;
                var rgbEndX0 = rgb00 + rgbEndX;
                var y0 = y;
                var y1 = y0 + ystride;
                var u1 = u;
                var v1 = v;
                while (rgb00 != rgbEndX0)
                {
                    var b00 = *(rgb00 + 0);
                    var g00 = *(rgb00 + 1);
                    var r00 = *(rgb00 + 2);
                    var b01 = *(rgb00 + 4);
                    var g01 = *(rgb00 + 5);
                    var r01 = *(rgb00 + 6);
                    var b10 = *(rgb01 + 0);
                    var g10 = *(rgb01 + 1);
                    var r10 = *(rgb01 + 2);
                    var b11 = *(rgb01 + 4);
                    var g11 = *(rgb01 + 5);
                    var r11 = *(rgb01 + 6);
                    *(y0 + 0) = RGBToYUV.GetY(r00, g00, b00);
                    *(y0 + 1) = RGBToYUV.GetY(r01, g01, b01);
                    *(y1 + 0) = RGBToYUV.GetY(r10, g10, b10);
                    *(y1 + 1) = RGBToYUV.GetY(r11, g11, b11);
                    var r = (r00 + r01 + r10 + r11) >> 2;
                    var g = (g00 + g01 + g10 + g11) >> 2;
                    var b = (b00 + b01 + b10 + b11) >> 2;
                    *u1 = RGBToYUV.GetU(r, g, b);
                    *v1 = RGBToYUV.GetV(r, g, b);
                    rgb00 += 8;
                    rgb01 += 8;
                    y0 += 2;
                    y1 += 2;
                    u1++;
                    v1++;
                }

                if (reminderX > 0)
                {
                    var b00 = *(rgb00 + 0);
                    var g00 = *(rgb00 + 1);
                    var r00 = *(rgb00 + 2);
                    var b01 = *(rgb01 + 0);
                    var g01 = *(rgb01 + 1);
                    var r01 = *(rgb01 + 2);
                    *y0 = RGBToYUV.GetY(r00, g00, b00);
                    *y1 = RGBToYUV.GetY(r01, g01, b01);
                    var r = (r00 + r01) >> 1;
                    var g = (g00 + g01) >> 1;
                    var b = (b00 + b01) >> 1;
                    *u1 = RGBToYUV.GetU(r, g, b);
                    *v1 = RGBToYUV.GetV(r, g, b);
                }

                rgb += rgbStride << 1;
                y += ystride << 1;
                u += ustride;
                v += vstride;
            }

            if (reminderY > 0)
            {
                var rgbEndX0 = rgb + rgbEndX;
                var y0 = y;
                var u1 = u;
                var v1 = v;
                while (rgb != rgbEndX0)
                {
                    var b00 = *(rgb + 0);
                    var g00 = *(rgb + 1);
                    var r00 = *(rgb + 2);
                    var b01 = *(rgb + 4);
                    var g01 = *(rgb + 5);
                    var r01 = *(rgb + 6);
                    *(y0 + 0) = RGBToYUV.GetY(r00, g00, b00);
                    *(y0 + 1) = RGBToYUV.GetY(r01, g01, b01);
                    var r = (r00 + r01) >> 1;
                    var g = (g00 + g01) >> 1;
                    var b = (b00 + b01) >> 1;
                    *u1 = RGBToYUV.GetU(r, g, b);
                    *v1 = RGBToYUV.GetV(r, g, b);
                    rgb += 8;
                    y0 += 2;
                    u1++;
                    v1++;
                }

                if (reminderX > 0)
                {
                    var b00 = *(rgb + 0);
                    var g00 = *(rgb + 1);
                    var r00 = *(rgb + 2);
                    *y0 = RGBToYUV.GetY(r00, g00, b00);
                    *u1 = RGBToYUV.GetU(r00, g00, b00);
                    *v1 = RGBToYUV.GetV(r00, g00, b00);
                }
            }
        }

        /// <summary>
        /// The luma plane is copied from the grey input, and the chroma planes are filled with 128,
        /// which decodes to zero deltas. The chroma width and height both come from Reduce with
        /// factor 2, because one chroma row serves two luma rows.
        /// </summary>
        public static unsafe void Y8_to_YUV420P(byte* src, int srcStride, byte* y, int ystride, byte* u, int ustride,
            byte* v, int vstride, int width, int height)
        {
            Y8_to_Y8(src, srcStride, y, ystride, width, height);
            width = PixelColorUtils.Reduce(width, 2);
            height = PixelColorUtils.Reduce(height, 2);
            PixelColorUtils.Fill(u, ustride, width, height, 128);
            PixelColorUtils.Fill(v, vstride, width, height, 128);
        }

        /// <summary>
        /// Same as the 8-bit grey case, but the luma plane comes from Y16_to_Y8.
        /// </summary>
        public static unsafe void Y16_to_YUV420P(byte* src, int srcStride, byte* y, int ystride, byte* u, int ustride,
            byte* v, int vstride, int width, int height)
        {
            Y16_to_Y8(src, srcStride, y, ystride, width, height);
            width = PixelColorUtils.Reduce(width, 2);
            height = PixelColorUtils.Reduce(height, 2);
            PixelColorUtils.Fill(u, ustride, width, height, 128);
            PixelColorUtils.Fill(v, vstride, width, height, 128);
        }
    }
}
