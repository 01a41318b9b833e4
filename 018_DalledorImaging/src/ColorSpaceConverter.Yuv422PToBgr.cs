/*
 * Registers and implements conversions between planar images that keep one chroma sample per two
 * horizontal pixels on every row and packed 3- and 4-byte BGR. The decoders walk every luma row
 * together with its own chroma row and share each chroma sample across a pixel pair. An odd last
 * pixel in a row is finished using the following chroma sample.
 */
using System.Runtime.CompilerServices;
using System.Security;

namespace Dalledor.Imaging
{
    public static partial class ColorSpaceConverter
    {
        /// <summary>
        /// Uses the same table layout as the other planar formats: a copy to itself, grey outputs
        /// through the grey routines, and BGR decoders and encoders wrapped in their delegate
        /// types.
        /// </summary>
        private static unsafe void RegisterYUV422PConverters()
        {
            var yuv422p = ImageDataFormat.YUV422P;
            RegisterConverter(yuv422p, yuv422p, CopyPlanarImage);
            RegisterConverter(yuv422p, ImageDataFormat.Y8, Y8_to_Y8);
            RegisterConverter(yuv422p, ImageDataFormat.Y16, Y8_to_Y16);
            RegisterConverter(yuv422p, ImageDataFormat.BGR24, new UnsafePlanarToPackedConversionDelegate(YUV422P_to_BGR24));
            RegisterConverter(yuv422p, ImageDataFormat.BGRX32, new UnsafePlanarToPackedConversionDelegate(YUV422P_to_BGRX32));

            RegisterConverter(ImageDataFormat.Y8, yuv422p, new UnsafePackedToPlanarConversionDelegate(Y8_to_YUV422P));
            RegisterConverter(ImageDataFormat.Y16, yuv422p, new UnsafePackedToPlanarConversionDelegate(Y16_to_YUV422P));
            RegisterConverter(ImageDataFormat.BGR24, yuv422p, new UnsafePackedToPlanarConversionDelegate(BGR24_to_YUV422P));
            RegisterConverter(ImageDataFormat.BGRX32, yuv422p, new UnsafePackedToPlanarConversionDelegate(BGRX32_to_YUV422P));
        }

        public static unsafe void YUV422P_to_BGR24(byte* y, int ystride, byte* u, int ustride, byte* v, int vstride,
            byte* rgb, int rgbStride, int width, int height)
        {
            var y0 = y;
            var rgb0 = rgb;
            // Width 7 gives a remainder of 1: three pairs go through the inner loop, and pixel 6
            // uses the fourth chroma sample.
            var reminder = width % 2;
            // Every row advances all planes once, so the chroma planes need as many rows as luma.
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
                    // Both pixels of a pair share the deltas, and the pair takes 6 bytes of
                    // output.
                    YUVToRGB.WriteBGRx2(rgb1, (*y1 - 16) * YUVToRGB.YMultiplier, (*(y1 + 1) - 16) * YUVToRGB.YMultiplier, dr,
                        dg, db);
                    y1 += 2;
                    u1++;
                    v1++;
                    rgb1 += 6;
                }

                if (reminder > 0)
                {
                    var cb = *u1 - 128;
                    var cr = *v1 - 128;
                    var dr = YUVToRGB.RVMultiplier * cr;
                    var dg = YUVToRGB.GVMultiplier * cr + YUVToRGB.GUMultiplier * cb;
                    var db = YUVToRGB.BUMultiplier * cb;
                    YUVToRGB.WriteBGRx1(rgb1, (*y1 - 16) * YUVToRGB.YMultiplier, dr, dg, db);
                }

                y0 += ystride;
                u += ustride;
                v += vstride;
                rgb0 += rgbStride;
            }
        }

        /// <summary>
        /// Decodes the same way as the 3-byte version, but writes 4-byte pixels through the BGRX
        /// helpers, 8 bytes per pair.
        /// </summary>
        public static unsafe void YUV422P_to_BGRX32(byte* y, int ystride, byte* u, int ustride, byte* v, int vstride,
            byte* rgb, int rgbStride, int width, int height)
        {
            var y0 = y;
            var rgb0 = rgb;
            var reminder = width % 2;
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
                    YUVToRGB.WriteBGRXx2(rgb1, (*y1 - 16) * YUVToRGB.YMultiplier, (*(y1 + 1) - 16) * YUVToRGB.YMultiplier, dr,
                        dg, db);
                    y1 += 2;
                    u1++;
                    v1++;
                    rgb1 += 8;
                }

                if (reminder > 0)
                {
                    var cb = *u1 - 128;
                    var cr = *v1 - 128;
                    var dr = YUVToRGB.RVMultiplier * cr;
                    var dg = YUVToRGB.GVMultiplier * cr + YUVToRGB.GUMultiplier * cb;
                    var db = YUVToRGB.BUMultiplier * cb;
                    YUVToRGB.WriteBGRXx1(rgb1, (*y1 - 16) * YUVToRGB.YMultiplier, dr, dg, db);
                }

                y0 += ystride;
                u += ustride;
                v += vstride;
                rgb0 += rgbStride;
            }
        }
    }
}
