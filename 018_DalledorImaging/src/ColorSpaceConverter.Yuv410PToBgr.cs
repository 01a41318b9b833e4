/*
 * Converts YUV410P images, where one U and one V sample serve a 4x4 block of luma pixels, into
 * packed BGR24 and BGRX32 buffers, and registers these routines with copy and reverse conversions
 * in the shared converter table. RegisterYUV410PConverters binds each source/target format pair to
 * a routine, so it must run before any YUV410P lookup can succeed. Each packed conversion walks
 * the luma plane in bands of four rows, using one chroma row per band and one chroma sample per
 * four columns. Full 4x4 blocks go through the YUVToRGB group writers, while leftover columns
 * (width % 4) and leftover rows (height % 4) are written pixel by pixel with the same fixed-point
 * arithmetic. CopyNVPlanarImage separately copies a two-plane image plane by plane.
 */
namespace Dalledor.Imaging
{
    using System.Runtime.CompilerServices;

    public static partial class ColorSpaceConverter
    {
        /// <summary>
        /// Copies a two-plane image: the first plane at full size with 8-bit samples, then the
        /// second plane at the chroma-reduced size with 16-bit samples, so each copied unit holds
        /// two bytes. Source and target are expected to share width, height and format, because
        /// only the source's dimensions and subsampling factors are read.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static unsafe void CopyNVPlanarImage(ImageData source, ImageData target)
        {
            // Width and height are reused. They first hold the luma size and are then overwritten
            // with the reduced chroma size for the second plane.
            int width = source.Width;
            int height = source.Height;

            // The first plane is copied row by row with each side's own stride, so source and
            // target rows may have different padding.
            Y8_to_Y8((byte*)source.Slice0.Pointer, source.Slice0.Stride, (byte*)target.Slice0.Pointer,
                target.Slice0.Stride, width, height);

            // Reduction must happen after the luma copy, because that copy needs the full
            // dimensions. The factors come from the source format only.
            width = PixelColorUtils.Reduce(width, source.Format.HChromaSubSamplingFactor);
            height = PixelColorUtils.Reduce(height, source.Format.VChromaSubSamplingFactor);

            // Each row of the second plane is copied as width 16-bit units. With a horizontal
            // factor that halves a width of 640, the row is 320 units, or 640 bytes.
            Y16_to_Y16((byte*)source.Slice1.Pointer, source.Slice1.Stride, (byte*)target.Slice1.Pointer,
                target.Slice1.Stride, width, height);
        }


        /// <summary>
        /// Fills the converter table with every pairing that involves YUV410P in this file:
        /// identity copy, luma-only extraction, planar-to-packed and packed-to-planar. A pair that
        /// is not registered here has no YUV410P route unless other code adds one.
        /// </summary>
        private static unsafe void RegisterYUV410PConverters()
        {
            ImageDataFormat yuv410p = ImageDataFormat.YUV410P;

            // Same-format conversion is a plain plane copy with no colour arithmetic.
            RegisterConverter(yuv410p, yuv410p, CopyPlanarImage);

            // The Y8 and Y16 targets are served by the existing luma routines (Y8_to_Y8,
            // Y8_to_Y16). The YUV410P source is handed to them as a single 8-bit plane, and chroma
            // plays no part.
            RegisterConverter(yuv410p, ImageDataFormat.Y8, Y8_to_Y8);
            RegisterConverter(yuv410p, ImageDataFormat.Y16, Y8_to_Y16);

            // The explicit delegate types pick the RegisterConverter overload for multi-plane
            // input and single packed output. The target methods take three plane pointers with
            // their strides, plus one packed pointer and stride.
            RegisterConverter(yuv410p, ImageDataFormat.BGR24, new UnsafePlanarToPackedConversionDelegate(YUV410P_to_BGR24));
            RegisterConverter(yuv410p, ImageDataFormat.BGRX32, new UnsafePlanarToPackedConversionDelegate(YUV410P_to_BGRX32));

            // The reverse direction uses the packed-to-planar delegate type. These routines read
            // one packed buffer and fill the three planes.
            RegisterConverter(ImageDataFormat.Y8, yuv410p, new UnsafePackedToPlanarConversionDelegate(Y8_to_YUV410P));
            RegisterConverter(ImageDataFormat.Y16, yuv410p, new UnsafePackedToPlanarConversionDelegate(Y16_to_YUV410P));
            RegisterConverter(ImageDataFormat.BGR24, yuv410p, new UnsafePackedToPlanarConversionDelegate(BGR24_to_YUV410P));
            RegisterConverter(ImageDataFormat.BGRX32, yuv410p, new UnsafePackedToPlanarConversionDelegate(BGRX32_to_YUV410P));
        }

        /// <summary>
        /// Converts YUV410P planes to 3-byte BGR pixels. Luma is scaled, chroma is centred and
        /// weighted, and each sum is shifted and clamped per channel. The caller must supply a U
        /// and V plane of at least ceil(width/4) samples by ceil(height/4) rows. It must also
        /// supply an rgb buffer of height rows, each at least 3*width bytes. No bounds are checked,
        /// and zero width or height writes nothing.
        /// </summary>
        public static unsafe void YUV410P_to_BGR24(byte* y, int ystride, byte* u, int ustride, byte* v, int vstride, byte* rgb, int rgbStride, int width, int height)
        {
            byte* ysrc = y;

            // Four luma row pointers cover one 4-row band. For heights below 4 the unused ones
            // point past the image, but the tail code below reads them only when remainingRows
            // says those rows exist.
            byte* ysrcRow1 = ysrc + ystride;
            byte* ysrcRow2 = ysrcRow1 + ystride;
            byte* ysrcRow3 = ysrcRow2 + ystride;

            byte* dst = rgb;

            // Destination rows move in step with the luma rows, one packed row per luma row.
            byte* dstRow1 = dst + rgbStride;
            byte* dstRow2 = dstRow1 + rgbStride;
            byte* dstRow3 = dstRow2 + rgbStride;

            // Splits the image into whole 4x4 blocks plus edges. For example, width 10 and height
            // 6 give remainingColumns 2 and remainingRows 2.
            int remainingRows = height % 4;
            int remainingColumns = width % 4;

            // Marks the end of the whole bands, using the original row stride. With height 6 it is
            // y + 4*ystride, so the band loop runs once and two rows are left for the tail.
            byte* yGreenEnd = y + ystride * (height - remainingRows);

            // The strides become band strides of four rows only after yGreenEnd has been computed.
            // Swapping these steps would place yGreenEnd four times too far.
            ystride <<= 2;
            rgbStride <<= 2;

            // The loop ends by pointer equality. This works because ysrc moves by exactly four
            // rows each pass and yGreenEnd is a whole number of bands away.
            while (ysrc != yGreenEnd)
            {
                byte* xysrc = ysrc;
                byte* xysrcRow1 = ysrcRow1;
                byte* xysrcRow2 = ysrcRow2;
                byte* xysrcRow3 = ysrcRow3;

                // Stops the group loop before the partial group. With width 10 it ends at column 8
                // after two groups of four, leaving columns 8 and 9 for the leftover block.
                byte* xysrcEnd = xysrc + width - remainingColumns;

                // Chroma pointers restart at the band's chroma row, and the advance at the end of
                // the band moves that row forward.
                byte* usrc = u;
                byte* vsrc = v;

                byte* xdst = dst;
                byte* xdstRow1 = dstRow1;
                byte* xdstRow2 = dstRow2;
                byte* xdstRow3 = dstRow3;

                while (xysrc != xysrcEnd)
                {
                    // Chroma samples are centred on 128, so a neutral sample contributes zero to
                    // every channel.
                    int uValue = *usrc - 128;
                    int vValue = *vsrc - 128;

                    // Each chroma term is computed once and reused by all 16 pixels of the block.
                    // Byte 0 of each pixel receives luma plus chromaB, byte 1 receives chromaG,
                    // and byte 2 receives chromaR. This matches the order used in the
                    // leftover-column code below.
                    int chromaR = YUVToRGB.RVMultiplier * vValue;
                    int chromaG = YUVToRGB.GVMultiplier * vValue + YUVToRGB.GUMultiplier * uValue;
                    int chromaB = YUVToRGB.BUMultiplier * uValue;

                    // Each luma sample has 16 removed and is multiplied by YMultiplier before
                    // being passed on. The writer combines it with the shared chroma terms for the
                    // four pixels of one row.
                    YUVToRGB.WriteBGRx4(xdst , (*xysrc - 16) * YUVToRGB.YMultiplier, (xysrc[1] - 16) * YUVToRGB.YMultiplier, (xysrc[2] - 16) * YUVToRGB.YMultiplier, (xysrc[3] - 16) * YUVToRGB.YMultiplier, chromaR, chromaG, chromaB);
                    YUVToRGB.WriteBGRx4(xdstRow1, (*xysrcRow1 - 16) * YUVToRGB.YMultiplier, (xysrcRow1[1] - 16) * YUVToRGB.YMultiplier, (xysrcRow1[2] - 16) * YUVToRGB.YMultiplier, (xysrcRow1[3] - 16) * YUVToRGB.YMultiplier, chromaR, chromaG, chromaB);
                    YUVToRGB.WriteBGRx4(xdstRow2, (*xysrcRow2 - 16) * YUVToRGB.YMultiplier, (xysrcRow2[1] - 16) * YUVToRGB.YMultiplier, (xysrcRow2[2] - 16) * YUVToRGB.YMultiplier, (xysrcRow2[3] - 16) * YUVToRGB.YMultiplier, chromaR, chromaG, chromaB);
                    YUVToRGB.WriteBGRx4(xdstRow3, (*xysrcRow3 - 16) * YUVToRGB.YMultiplier, (xysrcRow3[1] - 16) * YUVToRGB.YMultiplier, (xysrcRow3[2] - 16) * YUVToRGB.YMultiplier, (xysrcRow3[3] - 16) * YUVToRGB.YMultiplier, chromaR, chromaG, chromaB);

                    // All four row pointers advance four luma columns together, so they stay
                    // vertically aligned within the block.
                    xysrc += 4;
                    xysrcRow1 += 4;
                    xysrcRow2 += 4;
                    xysrcRow3 += 4;

                    // One chroma sample is consumed per 4x4 block, matching the 4:1 horizontal
                    // subsampling.
                    usrc++;
                    vsrc++;

                    // Four 3-byte pixels make 12 destination bytes per group.
                    xdst += 12;
                    xdstRow1 += 12;
                    xdstRow2 += 12;
                    xdstRow3 += 12;
                }

                // Leftover columns share the next chroma sample, which usrc already points at
                // after the group loop. With width 10 that is chroma index 2, so the chroma row
                // must hold ceil(10/4) = 3 samples.
                if (remainingColumns > 0)
                {
                    int
                        uValue = *usrc - 128,
                        vValue = *vsrc - 128,

                        chromaR = YUVToRGB.RVMultiplier * vValue,
                        chromaG = YUVToRGB.GVMultiplier * vValue + YUVToRGB.GUMultiplier * uValue,
                        chromaB = YUVToRGB.BUMultiplier * uValue;

                    int xThis;

                    // Each channel adds its chroma term to the scaled luma, shifts right by
                    // RShiftAmount and passes the result through ClampToByteRange before the byte
                    // store. The arithmetic shift keeps negative sums negative until the clamp.
                    xThis = (*xysrc - 16) * YUVToRGB.YMultiplier;

                    *xdst = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                    xdst[1] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                    xdst[2] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);

                    xThis = (*xysrcRow1 - 16) * YUVToRGB.YMultiplier;

                    *xdstRow1 = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                    xdstRow1[1] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                    xdstRow1[2] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);

                    xThis = (*xysrcRow2 - 16) * YUVToRGB.YMultiplier;

                    *xdstRow2 = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                    xdstRow2[1] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                    xdstRow2[2] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);

                    xThis = (*xysrcRow3 - 16) * YUVToRGB.YMultiplier;

                    *xdstRow3 = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                    xdstRow3[1] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                    xdstRow3[2] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);

                    // The nesting writes exactly remainingColumns pixels per row. With 2 leftover
                    // columns, bytes 0-5 of each of the four rows are filled, and the 3-column
                    // branch is skipped.
                    if (remainingColumns > 1)
                    {
                        xThis = (xysrc[1] - 16) * YUVToRGB.YMultiplier;

                        xdst[3] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                        xdst[4] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                        xdst[5] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);

                        xThis = (xysrcRow1[1] - 16) * YUVToRGB.YMultiplier;

                        xdstRow1[3] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                        xdstRow1[4] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                        xdstRow1[5] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);

                        xThis = (xysrcRow2[1] - 16) * YUVToRGB.YMultiplier;

                        xdstRow2[3] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                        xdstRow2[4] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                        xdstRow2[5] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);

                        xThis = (xysrcRow3[1] - 16) * YUVToRGB.YMultiplier;

                        xdstRow3[3] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                        xdstRow3[4] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                        xdstRow3[5] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);

                        if (remainingColumns > 2)
                        {
                            xThis = (xysrc[2] - 16) * YUVToRGB.YMultiplier;

                            xdst[6] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                            xdst[7] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                            xdst[8] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);

                            xThis = (xysrcRow1[2] - 16) * YUVToRGB.YMultiplier;

                            xdstRow1[6] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                            xdstRow1[7] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                            xdstRow1[8] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);

                            xThis = (xysrcRow2[2] - 16) * YUVToRGB.YMultiplier;

                            xdstRow2[6] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                            xdstRow2[7] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                            xdstRow2[8] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);

                            xThis = (xysrcRow3[2] - 16) * YUVToRGB.YMultiplier;

                            xdstRow3[6] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                            xdstRow3[7] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                            xdstRow3[8] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);
                        }
                    }
                }

                // Steps to the next band. The luma and destination pointers move by the band
                // strides computed earlier.
                ysrc += ystride;
                ysrcRow1 += ystride;
                ysrcRow2 += ystride;
                ysrcRow3 += ystride;

                // Chroma moves one row per four luma rows, matching the 4:1 vertical subsampling.
                u += ustride;
                v += vstride;

                dst += rgbStride;
                dstRow1 += rgbStride;
                dstRow2 += rgbStride;
                dstRow3 += rgbStride;
            }

            // Handles the last 1 to 3 rows. They use the chroma row that u now points at, so with
            // height 6 the tail reads chroma row 1 and the U and V planes need ceil(6/4) = 2 rows.
            if (remainingRows > 0)
            {
                byte* xysrc = ysrc;
                byte* xysrcRow1 = ysrcRow1;
                byte* xysrcRow2 = ysrcRow2;

                // Only three row pointers are needed, since at most three rows remain when height
                // % 4 is nonzero.
                byte* xysrcEnd = xysrc + width - remainingColumns;

                byte* xusrc = u;
                byte* xvsrc = v;

                byte* xdst = dst;
                byte* xdstRow1 = dstRow1;
                byte* xdstRow2 = dstRow2;

                while (xysrc != xysrcEnd)
                {
                    // Chroma is recomputed for each block here, in the same way as in the band
                    // loop.
                    int
                        uValue = *xusrc - 128,
                        vValue = *xvsrc - 128,

                        chromaR = YUVToRGB.RVMultiplier * vValue,
                        chromaG = YUVToRGB.GVMultiplier * vValue + YUVToRGB.GUMultiplier * uValue,
                        chromaB = YUVToRGB.BUMultiplier * uValue;

                    YUVToRGB.WriteBGRx4(xdst, (*xysrc - 16) * YUVToRGB.YMultiplier, (xysrc[1] - 16) * YUVToRGB.YMultiplier, (xysrc[2] - 16) * YUVToRGB.YMultiplier, (xysrc[3] - 16) * YUVToRGB.YMultiplier, chromaR, chromaG, chromaB);

                    // The nested checks write only the rows that exist. With remainingRows 1 only
                    // the first row is written, so Row1 and Row2 are never read and may point
                    // outside the planes.
                    if (remainingRows > 1)
                    {
                        YUVToRGB.WriteBGRx4(xdstRow1, (*xysrcRow1 - 16) * YUVToRGB.YMultiplier, (xysrcRow1[1] - 16) * YUVToRGB.YMultiplier, (xysrcRow1[2] - 16) * YUVToRGB.YMultiplier, (xysrcRow1[3] - 16) * YUVToRGB.YMultiplier, chromaR, chromaG, chromaB);

                        if (remainingRows > 2)
                        {
                            YUVToRGB.WriteBGRx4(xdstRow2, (*xysrcRow2 - 16) * YUVToRGB.YMultiplier, (xysrcRow2[1] - 16) * YUVToRGB.YMultiplier, (xysrcRow2[2] - 16) * YUVToRGB.YMultiplier, (xysrcRow2[3] - 16) * YUVToRGB.YMultiplier, chromaR, chromaG, chromaB);
                        }
                    }

                    xysrc += 4;
                    xysrcRow1 += 4;
                    xysrcRow2 += 4;

                    xusrc++;
                    xvsrc++;

                    xdst += 12;
                    xdstRow1 += 12;
                    xdstRow2 += 12;
                }

                // This is the bottom-right corner: up to 3 by 3 pixels sharing the last chroma
                // sample of the last chroma row.
                if (remainingColumns > 0)
                {
                    int
                        uValue = *xusrc - 128,
                        vValue = *xvsrc - 128,

                        chromaR = YUVToRGB.RVMultiplier * vValue,
                        chromaG = YUVToRGB.GVMultiplier * vValue + YUVToRGB.GUMultiplier * uValue,
                        chromaB = YUVToRGB.BUMultiplier * uValue;

                    int xThis;

                    xThis = (*xysrc - 16) * YUVToRGB.YMultiplier;

                    *xdst = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                    xdst[1] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                    xdst[2] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);

                    // In this block the checks run column first and rows inside each column, the
                    // reverse of the band loop's leftover block. Every existing corner pixel is
                    // still written exactly once.
                    if (remainingRows > 1)
                    {
                        xThis = (*xysrcRow1 - 16) * YUVToRGB.YMultiplier;

                        *xdstRow1 = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                        xdstRow1[1] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                        xdstRow1[2] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);

                        if (remainingRows > 2)
                        {
                            xThis = (*xysrcRow2 - 16) * YUVToRGB.YMultiplier;

                            *xdstRow2 = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                            xdstRow2[1] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                            xdstRow2[2] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);
                        }
                    }

                    // The second and third corner columns use byte offsets 3 and 6, which are the
                    // pixel index times 3.
                    if (remainingColumns > 1)
                    {
                        xThis = (xysrc[1] - 16) * YUVToRGB.YMultiplier;

                        xdst[3] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                        xdst[4] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                        xdst[5] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);

                        if (remainingRows > 1)
                        {
                            xThis = (xysrcRow1[1] - 16) * YUVToRGB.YMultiplier;

                            xdstRow1[3] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                            xdstRow1[4] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                            xdstRow1[5] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);

                            if (remainingRows > 2)
                            {
                                xThis = (xysrcRow2[1] - 16) * YUVToRGB.YMultiplier;

                                xdstRow2[3] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                                xdstRow2[4] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                                xdstRow2[5] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);
                            }
                        }

                        if (remainingColumns > 2)
                        {
                            xThis = (xysrc[2] - 16) * YUVToRGB.YMultiplier;

                            xdst[6] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                            xdst[7] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                            xdst[8] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);

                            if (remainingRows > 1)
                            {
                                xThis = (xysrcRow1[2] - 16) * YUVToRGB.YMultiplier;

                                xdstRow1[6] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                                xdstRow1[7] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                                xdstRow1[8] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);

                                if (remainingRows > 2)
                                {
                                    xThis = (xysrcRow2[2] - 16) * YUVToRGB.YMultiplier;

                                    xdstRow2[6] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                                    xdstRow2[7] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                                    xdstRow2[8] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does the same as the BGR24 routine, but writes 4-byte pixels whose fourth byte holds 255
        /// in the per-pixel code. The rgb rows must hold at least 4*width bytes, and the chroma
        /// plane size rules are unchanged.
        /// </summary>
        public static unsafe void YUV410P_to_BGRX32(byte* y, int ystride, byte* u, int ustride, byte* v, int vstride, byte* rgb, int rgbStride, int width, int height)
        {
            byte* ysrc = y;

            byte* ysrcRow1 = ysrc + ystride;
            byte* ysrcRow2 = ysrcRow1 + ystride;
            byte* ysrcRow3 = ysrcRow2 + ystride;

            byte* dst = rgb;

            byte* dstRow1 = dst + rgbStride;
            byte* dstRow2 = dstRow1 + rgbStride;
            byte* dstRow3 = dstRow2 + rgbStride;

            // Edge sizes are computed as in BGR24. For example, width 7 and height 5 leave 3
            // columns and 1 row.
            int remainingRows = height % 4;
            int remainingColumns = width % 4;

            // Uses the unshifted stride. With height 5 it is y + 4*ystride, which gives one full
            // band.
            byte* yGreenEnd = y + ystride * (height - remainingRows);

            // Band strides are formed only after the end pointer, for the same reason as in the
            // BGR24 routine.
            ystride <<= 2;
            rgbStride <<= 2;

            while (ysrc != yGreenEnd)
            {
                byte* xysrc = ysrc;
                byte* xysrcRow1 = ysrcRow1;
                byte* xysrcRow2 = ysrcRow2;
                byte* xysrcRow3 = ysrcRow3;

                byte* xysrcEnd = xysrc + width - remainingColumns;

                byte* usrc = u;
                byte* vsrc = v;

                byte* xdst = dst;
                byte* xdstRow1 = dstRow1;
                byte* xdstRow2 = dstRow2;
                byte* xdstRow3 = dstRow3;

                // Each pass consumes four luma columns from each of four rows and one U and V
                // sample.
                while (xysrc != xysrcEnd)
                {
                    int uValue = *usrc - 128;
                    int vValue = *vsrc - 128;

                    int chromaR = YUVToRGB.RVMultiplier * vValue;
                    int chromaG = YUVToRGB.GVMultiplier * vValue + YUVToRGB.GUMultiplier * uValue;
                    int chromaB = YUVToRGB.BUMultiplier * uValue;

                    // The group writer for 4-byte pixels receives the same scaled luma and chroma
                    // arguments as the BGR24 writer.
                    YUVToRGB.WriteBGRXx4(xdst, (*xysrc - 16) * YUVToRGB.YMultiplier, (xysrc[1] - 16) * YUVToRGB.YMultiplier, (xysrc[2] - 16) * YUVToRGB.YMultiplier, (xysrc[3] - 16) * YUVToRGB.YMultiplier, chromaR, chromaG, chromaB);
                    YUVToRGB.WriteBGRXx4(xdstRow1, (*xysrcRow1 - 16) * YUVToRGB.YMultiplier, (xysrcRow1[1] - 16) * YUVToRGB.YMultiplier, (xysrcRow1[2] - 16) * YUVToRGB.YMultiplier, (xysrcRow1[3] - 16) * YUVToRGB.YMultiplier, chromaR, chromaG, chromaB);
                    YUVToRGB.WriteBGRXx4(xdstRow2, (*xysrcRow2 - 16) * YUVToRGB.YMultiplier, (xysrcRow2[1] - 16) * YUVToRGB.YMultiplier, (xysrcRow2[2] - 16) * YUVToRGB.YMultiplier, (xysrcRow2[3] - 16) * YUVToRGB.YMultiplier, chromaR, chromaG, chromaB);
                    YUVToRGB.WriteBGRXx4(xdstRow3, (*xysrcRow3 - 16) * YUVToRGB.YMultiplier, (xysrcRow3[1] - 16) * YUVToRGB.YMultiplier, (xysrcRow3[2] - 16) * YUVToRGB.YMultiplier, (xysrcRow3[3] - 16) * YUVToRGB.YMultiplier, chromaR, chromaG, chromaB);

                    // The luma pointers of the four rows move together by one block width.
                    xysrc += 4;
                    xysrcRow1 += 4;
                    xysrcRow2 += 4;
                    xysrcRow3 += 4;

                    usrc++;
                    vsrc++;

                    // Four 4-byte pixels make 16 destination bytes per group, compared with 12 in
                    // the 3-byte routine.
                    xdst += 16;
                    xdstRow1 += 16;
                    xdstRow2 += 16;
                    xdstRow3 += 16;
                }

                // Leftover columns in a band reuse the chroma sample that follows the last whole
                // block.
                if (remainingColumns > 0)
                {
                    int
                        uValue = *usrc - 128,
                        vValue = *vsrc - 128,

                        chromaR = YUVToRGB.RVMultiplier * vValue,
                        chromaG = YUVToRGB.GVMultiplier * vValue + YUVToRGB.GUMultiplier * uValue,
                        chromaB = YUVToRGB.BUMultiplier * uValue;

                    int xThis;

                    xThis = (*xysrc - 16) * YUVToRGB.YMultiplier;

                    *xdst = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                    xdst[1] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                    xdst[2] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);
                    // The fourth byte of every pixel written here is set to 255 rather than
                    // derived from the source.
                    xdst[3] = 255;

                    xThis = (*xysrcRow1 - 16) * YUVToRGB.YMultiplier;

                    *xdstRow1 = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                    xdstRow1[1] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                    xdstRow1[2] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);
                    xdstRow1[3] = 255;

                    xThis = (*xysrcRow2 - 16) * YUVToRGB.YMultiplier;

                    *xdstRow2 = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                    xdstRow2[1] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                    xdstRow2[2] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);
                    xdstRow2[3] = 255;

                    xThis = (*xysrcRow3 - 16) * YUVToRGB.YMultiplier;

                    *xdstRow3 = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                    xdstRow3[1] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                    xdstRow3[2] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);
                    xdstRow3[3] = 255;

                    // Each further leftover column starts 4 bytes later in every row, so pixel 1
                    // uses offsets 4-7.
                    if (remainingColumns > 1)
                    {
                        xThis = (xysrc[1] - 16) * YUVToRGB.YMultiplier;

                        xdst[4] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                        xdst[5] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                        xdst[6] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);
                        xdst[7] = 255;

                        xThis = (xysrcRow1[1] - 16) * YUVToRGB.YMultiplier;

                        xdstRow1[4] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                        xdstRow1[5] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                        xdstRow1[6] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);
                        xdstRow1[7] = 255;

                        xThis = (xysrcRow2[1] - 16) * YUVToRGB.YMultiplier;

                        xdstRow2[4] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                        xdstRow2[5] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                        xdstRow2[6] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);
                        xdstRow2[7] = 255;

                        xThis = (xysrcRow3[1] - 16) * YUVToRGB.YMultiplier;

                        xdstRow3[4] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                        xdstRow3[5] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                        xdstRow3[6] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);
                        xdstRow3[7] = 255;

                        // The third leftover column uses offsets 8-11. It is reached only when
                        // width % 4 is 3, as with width 7.
                        if (remainingColumns > 2)
                        {
                            xThis = (xysrc[2] - 16) * YUVToRGB.YMultiplier;

                            xdst[8] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                            xdst[9] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                            xdst[10] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);
                            xdst[11] = 255;

                            xThis = (xysrcRow1[2] - 16) * YUVToRGB.YMultiplier;

                            xdstRow1[8] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                            xdstRow1[9] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                            xdstRow1[10] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);
                            xdstRow1[11] = 255;

                            xThis = (xysrcRow2[2] - 16) * YUVToRGB.YMultiplier;

                            xdstRow2[8] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                            xdstRow2[9] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                            xdstRow2[10] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);
                            xdstRow2[11] = 255;

                            xThis = (xysrcRow3[2] - 16) * YUVToRGB.YMultiplier;

                            xdstRow3[8] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                            xdstRow3[9] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                            xdstRow3[10] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);
                            xdstRow3[11] = 255;
                        }
                    }
                }

                // Moves all luma and destination row pointers one band down.
                ysrc += ystride;
                ysrcRow1 += ystride;
                ysrcRow2 += ystride;
                ysrcRow3 += ystride;

                // The next band reads the next chroma row.
                u += ustride;
                v += vstride;

                dst += rgbStride;
                dstRow1 += rgbStride;
                dstRow2 += rgbStride;
                dstRow3 += rgbStride;
            }

            // Writes the final 1 to 3 rows using the chroma row after the last whole band. With
            // height 5 that is chroma row 1.
            if (remainingRows > 0)
            {
                byte* xysrc = ysrc;
                byte* xysrcRow1 = ysrcRow1;
                byte* xysrcRow2 = ysrcRow2;

                // Whole groups in the tail end where the partial group begins, as in the band
                // loop.
                byte* xysrcEnd = xysrc + width - remainingColumns;

                byte* xusrc = u;
                byte* xvsrc = v;

                byte* xdst = dst;
                byte* xdstRow1 = dstRow1;
                byte* xdstRow2 = dstRow2;

                // Each tail group writes the first row, then the second and third only when
                // remainingRows allows. This avoids reading luma rows beyond the image.
                while (xysrc != xysrcEnd)
                {
                    int
                        uValue = *xusrc - 128,
                        vValue = *xvsrc - 128,

                        chromaR = YUVToRGB.RVMultiplier * vValue,
                        chromaG = YUVToRGB.GVMultiplier * vValue + YUVToRGB.GUMultiplier * uValue,
                        chromaB = YUVToRGB.BUMultiplier * uValue;

                    // The first tail row is always present inside this block, because
                    // remainingRows is at least 1 here.
                    YUVToRGB.WriteBGRXx4(xdst, (*xysrc - 16) * YUVToRGB.YMultiplier, (xysrc[1] - 16) * YUVToRGB.YMultiplier, (xysrc[2] - 16) * YUVToRGB.YMultiplier, (xysrc[3] - 16) * YUVToRGB.YMultiplier, chromaR, chromaG, chromaB);

                    if (remainingRows > 1)
                    {
                        YUVToRGB.WriteBGRXx4(xdstRow1, (*xysrcRow1 - 16) * YUVToRGB.YMultiplier, (xysrcRow1[1] - 16) * YUVToRGB.YMultiplier, (xysrcRow1[2] - 16) * YUVToRGB.YMultiplier, (xysrcRow1[3] - 16) * YUVToRGB.YMultiplier, chromaR, chromaG, chromaB);

                        if (remainingRows > 2)
                        {
                            YUVToRGB.WriteBGRXx4(xdstRow2, (*xysrcRow2 - 16) * YUVToRGB.YMultiplier, (xysrcRow2[1] - 16) * YUVToRGB.YMultiplier, (xysrcRow2[2] - 16) * YUVToRGB.YMultiplier, (xysrcRow2[3] - 16) * YUVToRGB.YMultiplier, chromaR, chromaG, chromaB);
                        }
                    }

                    xysrc += 4;
                    xysrcRow1 += 4;
                    xysrcRow2 += 4;

                    xusrc++;
                    xvsrc++;

                    // The destination advances 16 bytes per group, matching four 4-byte pixels.
                    xdst += 16;
                    xdstRow1 += 16;
                    xdstRow2 += 16;
                }

                // This is the bottom-right corner region, sized (width % 4) by (height % 4). It
                // uses the last U and V sample the pointers reached.
                if (remainingColumns > 0)
                {
                    int
                        uValue = *xusrc - 128,
                        vValue = *xvsrc - 128,

                        chromaR = YUVToRGB.RVMultiplier * vValue,
                        chromaG = YUVToRGB.GVMultiplier * vValue + YUVToRGB.GUMultiplier * uValue,
                        chromaB = YUVToRGB.BUMultiplier * uValue;

                    int xThis;

                    xThis = (*xysrc - 16) * YUVToRGB.YMultiplier;

                    *xdst = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                    xdst[1] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                    xdst[2] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);
                    // Each corner pixel gets 255 in the fourth byte, matching the per-pixel
                    // leftover code in the band loop.
                    xdst[3] = 255;

                    // Row checks sit inside each column. With 3 leftover columns and 1 leftover
                    // row, only xdst offsets 0-11 are written.
                    if (remainingRows > 1)
                    {
                        xThis = (*xysrcRow1 - 16) * YUVToRGB.YMultiplier;

                        *xdstRow1 = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                        xdstRow1[1] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                        xdstRow1[2] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);
                        xdstRow1[3] = 255;

                        if (remainingRows > 2)
                        {
                            xThis = (*xysrcRow2 - 16) * YUVToRGB.YMultiplier;

                            *xdstRow2 = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                            xdstRow2[1] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                            xdstRow2[2] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);
                            xdstRow2[3] = 255;
                        }
                    }

                    // The second corner column, at offsets 4-7, is written only when width % 4 is
                    // at least 2.
                    if (remainingColumns > 1)
                    {
                        xThis = (xysrc[1] - 16) * YUVToRGB.YMultiplier;

                        xdst[4] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                        xdst[5] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                        xdst[6] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);
                        xdst[7] = 255;

                        if (remainingRows > 1)
                        {
                            xThis = (xysrcRow1[1] - 16) * YUVToRGB.YMultiplier;

                            xdstRow1[4] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                            xdstRow1[5] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                            xdstRow1[6] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);
                            xdstRow1[7] = 255;

                            if (remainingRows > 2)
                            {
                                xThis = (xysrcRow2[1] - 16) * YUVToRGB.YMultiplier;

                                xdstRow2[4] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                                xdstRow2[5] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                                xdstRow2[6] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);
                                xdstRow2[7] = 255;
                            }
                        }

                        // The third corner column, at offsets 8-11, is written only when width % 4
                        // is 3. Its nested row checks repeat the pattern used for the first two
                        // columns.
                        if (remainingColumns > 2)
                        {
                            xThis = (xysrc[2] - 16) * YUVToRGB.YMultiplier;

                            xdst[8] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                            xdst[9] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                            xdst[10] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);
                            xdst[11] = 255;

                            if (remainingRows > 1)
                            {
                                xThis = (xysrcRow1[2] - 16) * YUVToRGB.YMultiplier;

                                xdstRow1[8] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                                xdstRow1[9] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                                xdstRow1[10] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);
                                xdstRow1[11] = 255;

                                // This innermost case is reached only when both width % 4 and
                                // height % 4 equal 3.
                                if (remainingRows > 2)
                                {
                                    xThis = (xysrcRow2[2] - 16) * YUVToRGB.YMultiplier;

                                    xdstRow2[8] = PixelColorUtils.ClampToByteRange((xThis + chromaB) >> YUVToRGB.RShiftAmount);
                                    xdstRow2[9] = PixelColorUtils.ClampToByteRange((xThis + chromaG) >> YUVToRGB.RShiftAmount);
                                    xdstRow2[10] = PixelColorUtils.ClampToByteRange((xThis + chromaR) >> YUVToRGB.RShiftAmount);
                                    xdstRow2[11] = 255;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
