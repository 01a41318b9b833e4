/*
 * Converts packed blue-green-red pixels, 3 bytes each in one method and 4 bytes each in the other,
 * into a full-resolution Y plane plus U and V planes holding one sample per 4x4 pixel block. It
 * also fills the Y plane of an 8-bit or 16-bit gray source and sets both chroma planes to one
 * constant, and registers conversion methods for the YUV411P format. Both packed converters make
 * four passes in a fixed order: full 4-row bands split into 4x4 blocks, the leftover right-edge
 * columns of each band, the leftover bottom rows in 4-column blocks, and the bottom-right corner.
 * The caller owns all plane pointers and strides, and the methods keep no state between calls.
 */
namespace Dalledor.Imaging
{
    [System.Security.SuppressUnmanagedCodeSecurity()]
    unsafe public static partial class ColorSpaceConverter
    {
        /// <summary>
        /// Output planes must be laid out so that Y gets width by height bytes and U and V each get
        /// one byte per started 4x4 block, one chroma row per 4 source rows. For example, width 10
        /// and height 7 give 3 chroma samples per row and 2 chroma rows. Each pass leaves its
        /// cursors exactly where the next pass starts, so the passes must keep this order.
        /// </summary>
        public static void BGR24_to_YUV410P(byte* rgb, int rgbStride, byte* y, int ystride, byte* u, int ustride, byte* v, int vstride, int width, int height)
        {
            // The names stand as they are: rWidth holds the rows left below the last full 4-row
            // band, and rHeight holds the columns left right of the last full 4-column block.
            // Every later branch tests them in that sense. For width 10 and height 7, rHeight is 2
            // and rWidth is 3.
            int rWidth = height % 4, rHeight = width % 4;
            // Because height minus rWidth is a multiple of 4, stepping rgb by four strides per
            // band lands exactly on rgbEnd. The loop below uses != and relies on this. With height
            // 7 the loop runs one band and stops 4 rows down. If height is 0 to 3, rgbEnd equals
            // rgb and no band runs.
            byte* rgbEnd = rgb + rgbStride * (height - rWidth);
            // This is the byte length of the part of each row covered by full 4-pixel blocks, at 3
            // bytes per pixel. For width 10 it is 3 * 8 = 24, so each band runs two blocks and
            // stops before the two leftover columns. It is always a multiple of 12, so the 12-byte
            // steps below reach it exactly.
            int rgbDelta = 3 * (width - rHeight);

            // Each pass handles one band of four source rows. This needs all four rows to exist,
            // which holds because rgbEnd stops before the leftover rows.
            for (int j = 0; rgb != rgbEnd; ++j)
            {
                // These four cursors walk the band's rows side by side, so one block reads from
                // the same column range in each row.
                byte* rgb0 = rgb;
                byte* rgb1 = rgb0 + rgbStride;
                byte* rgb2 = rgb1 + rgbStride;
                byte* rgb3 = rgb2 + rgbStride;

                // This marks where full blocks end on the band's first row. Only rgb0 is compared
                // against it, and the other three cursors move in step with it.
                byte* rgbEnd2 = rgb0 + rgbDelta;

                byte* y0 = y;
                byte* y1 = y0 + ystride;
                byte* y2 = y1 + ystride;
                byte* y3 = y2 + ystride;


                // The chroma cursors start at the current chroma row and advance one byte per
                // block. Both the full blocks and the right-edge block write through them, so the
                // edge sample lands right after the last full-block sample.
                byte* uw = u;
                byte* vw = v;

                while (rgb0 != rgbEnd2)
                {
                    // Each row of the block holds four pixels stored blue, green, red, at byte
                    // offsets 0, 3, 6 and 9.
                    byte b0 = rgb0[0];
                    byte g0 = rgb0[1];
                    byte r0 = rgb0[2];
                    byte b1 = rgb0[3];
                    byte g1 = rgb0[4];
                    byte r1 = rgb0[5];
                    byte b2 = rgb0[6];
                    byte g2 = rgb0[7];
                    byte r2 = rgb0[8];
                    byte b3 = rgb0[9];
                    byte g3 = rgb0[10];
                    byte r3 = rgb0[11];

                    byte b10 = rgb1[0];
                    byte g10 = rgb1[1];
                    byte r10 = rgb1[2];
                    byte b11 = rgb1[3];
                    byte g11 = rgb1[4];
                    byte r11 = rgb1[5];
                    byte b12 = rgb1[6];
                    byte g12 = rgb1[7];
                    byte r12 = rgb1[8];
                    byte b13 = rgb1[9];
                    byte g13 = rgb1[10];
                    byte r13 = rgb1[11];

                    byte b20 = rgb2[0];
                    byte g20 = rgb2[1];
                    byte r20 = rgb2[2];
                    byte b21 = rgb2[3];
                    byte g21 = rgb2[4];
                    byte r21 = rgb2[5];
                    byte b22 = rgb2[6];
                    byte g22 = rgb2[7];
                    byte r22 = rgb2[8];
                    byte b23 = rgb2[9];
                    byte g23 = rgb2[10];
                    byte r23 = rgb2[11];

                    byte b30 = rgb3[0];
                    byte g30 = rgb3[1];
                    byte r30 = rgb3[2];
                    byte b31 = rgb3[3];
                    byte g31 = rgb3[4];
                    byte r31 = rgb3[5];
                    byte b32 = rgb3[6];
                    byte g32 = rgb3[7];
                    byte r32 = rgb3[8];
                    byte b33 = rgb3[9];
                    byte g33 = rgb3[10];
                    byte r33 = rgb3[11];

                    // Each Y value comes from that pixel alone, with arguments passed in red,
                    // green, blue order. It is written at the same row and column in the Y plane.
                    y0[0] = RGBToYUV.GetY(r0, g0, b0);
                    y0[1] = RGBToYUV.GetY(r1, g1, b1);
                    y0[2] = RGBToYUV.GetY(r2, g2, b2);
                    y0[3] = RGBToYUV.GetY(r3, g3, b3);

                    y1[0] = RGBToYUV.GetY(r10, g10, b10);
                    y1[1] = RGBToYUV.GetY(r11, g11, b11);
                    y1[2] = RGBToYUV.GetY(r12, g12, b12);
                    y1[3] = RGBToYUV.GetY(r13, g13, b13);

                    y2[0] = RGBToYUV.GetY(r20, g20, b20);
                    y2[1] = RGBToYUV.GetY(r21, g21, b21);
                    y2[2] = RGBToYUV.GetY(r22, g22, b22);
                    y2[3] = RGBToYUV.GetY(r23, g23, b23);

                    y3[0] = RGBToYUV.GetY(r30, g30, b30);
                    y3[1] = RGBToYUV.GetY(r31, g31, b31);
                    y3[2] = RGBToYUV.GetY(r32, g32, b32);
                    y3[3] = RGBToYUV.GetY(r33, g33, b33);

                    // Despite the variable names, bSum averages the 16 red values and rSum
                    // averages the 16 blue values. Passing them as (bSum, gSum, rSum) below
                    // therefore gives GetU and GetV the red average first, matching the edge paths
                    // that pass (rSum, gSum, bSum). The sum is at most 16 * 255 = 4080, and the
                    // division truncates, so a sum of 31 gives 1.
                    int bSum = (r0 + r1 + r2 + r3 + r10 + r11 + r12 + r13 + r20 + r21 + r22 + r23 + r30 + r31 + r32 + r33) / 16;
                    int gSum = (g0 + g1 + g2 + g3 + g10 + g11 + g12 + g13 + g20 + g21 + g22 + g23 + g30 + g31 + g32 + g33) / 16;
                    int rSum = (b0 + b1 + b2 + b3 + b10 + b11 + b12 + b13 + b20 + b21 + b22 + b23 + b30 + b31 + b32 + b33) / 16;

                    // Every 4x4 block produces exactly one U byte and one V byte, from the
                    // averaged color rather than from per-pixel values.
                    uw[0] = RGBToYUV.GetU(bSum, gSum, rSum);
                    vw[0] = RGBToYUV.GetV(bSum, gSum, rSum);

                    // Moving the cursors 12 bytes skips the four pixels just read, and the Y
                    // cursors move the matching four columns. The cursors must move together, or
                    // the rows of later blocks would be misaligned.
                    rgb0 += 12;
                    rgb1 += 12;
                    rgb2 += 12;
                    rgb3 += 12;

                    y0 += 4;
                    y1 += 4;
                    y2 += 4;
                    y3 += 4;

                    ++uw;
                    ++vw;
                }

                // Once the block loop ends, rgb0 to rgb3 and y0 to y3 point at the first leftover
                // column of each row. This block makes one more chroma sample from the 1 to 3
                // columns that remain, each column 4 rows tall.
                if (rHeight > 0)
                {
                    // n counts the pixels averaged, adding 4 for each leftover column. So 1, 2 or
                    // 3 columns give 4, 8 or 12.
                    int n = 4;
                    int rSum = 0, gSum = 0, bSum = 0;

                    // These reads take the first leftover column from each of the four row
                    // pointers, at the same offset in each row.
                    byte b0 = rgb0[0];
                    byte g0 = rgb0[1];
                    byte r0 = rgb0[2];
                    byte b1 = rgb1[0];
                    byte g1 = rgb1[1];
                    byte r1 = rgb1[2];
                    byte b2 = rgb2[0];
                    byte g2 = rgb2[1];
                    byte r2 = rgb2[2];
                    byte b3 = rgb3[0];
                    byte g3 = rgb3[1];
                    byte r3 = rgb3[2];

                    rSum += r0 + r1 + r2 + r3;
                    gSum += g0 + g1 + g2 + g3;
                    bSum += b0 + b1 + b2 + b3;

                    // The leftover columns get their Y values at index 0, 1 and 2 from the
                    // cursors' current positions.
                    y0[0] = RGBToYUV.GetY(r0, g0, b0);
                    y1[0] = RGBToYUV.GetY(r1, g1, b1);
                    y2[0] = RGBToYUV.GetY(r2, g2, b2);
                    y3[0] = RGBToYUV.GetY(r3, g3, b3);

                    if (rHeight > 1)
                    {
                        n += 4;

                        // These reads take the second leftover column, 3 bytes past the first
                        // in each row.
                        byte b10 = rgb0[3];
                        byte g10 = rgb0[4];
                        byte r10 = rgb0[5];
                        byte b11 = rgb1[3];
                        byte g11 = rgb1[4];
                        byte r11 = rgb1[5];
                        byte b12 = rgb2[3];
                        byte g12 = rgb2[4];
                        byte r12 = rgb2[5];
                        byte b13 = rgb3[3];
                        byte g13 = rgb3[4];
                        byte r13 = rgb3[5];

                        rSum += r10 + r11 + r12 + r13;
                        gSum += g10 + g11 + g12 + g13;
                        bSum += b10 + b11 + b12 + b13;

                        y0[1] = RGBToYUV.GetY(r10, g10, b10);
                        y1[1] = RGBToYUV.GetY(r11, g11, b11);
                        y2[1] = RGBToYUV.GetY(r12, g12, b12);
                        y3[1] = RGBToYUV.GetY(r13, g13, b13);

                        // A third leftover column starts 6 bytes past the first, two 3-byte pixels
                        // along.
                        if (rHeight > 2)
                        {
                            n += 4;

                            byte b20 = rgb0[6];
                            byte g20 = rgb0[7];
                            byte r20 = rgb0[8];
                            byte b21 = rgb1[6];
                            byte g21 = rgb1[7];
                            byte r21 = rgb1[8];
                            byte b22 = rgb2[6];
                            byte g22 = rgb2[7];
                            byte r22 = rgb2[8];
                            byte b23 = rgb3[6];
                            byte g23 = rgb3[7];
                            byte r23 = rgb3[8];

                            rSum += r20 + r21 + r22 + r23;
                            gSum += g20 + g21 + g22 + g23;
                            bSum += b20 + b21 + b22 + b23;

                            y0[2] = RGBToYUV.GetY(r20, g20, b20);
                            y1[2] = RGBToYUV.GetY(r21, g21, b21);
                            y2[2] = RGBToYUV.GetY(r22, g22, b22);
                            y3[2] = RGBToYUV.GetY(r23, g23, b23);
                        }
                    }

                    // Averaging divides by the actual pixel count, not by 16. With 2 leftover
                    // columns, n is 8, so a red sum of 1000 gives 125.
                    rSum /= n;
                    gSum /= n;
                    bSum /= n;

                    // Here rSum really holds the red average, so the order of the color arguments
                    // matches the full-block call.
                    uw[0] = RGBToYUV.GetU(rSum, gSum, bSum);
                    vw[0] = RGBToYUV.GetV(rSum, gSum, bSum);
                }

                // Source and Y rows move down four rows, while the chroma planes move down one
                // row, because one chroma row covers a 4-row band.
                rgb += rgbStride * 4;
                y += ystride * 4;
                u += ustride;
                v += vstride;
            }

            // This handles the 1 to 3 rows left below the last band. rgb and y still point at the
            // first leftover row because the band loop stopped there. Rows past the image are
            // never read: the second and third row pointers are read only when rWidth is large
            // enough.
            if (rWidth > 0)
            {
                byte* rgb0 = rgb;
                byte* rgb1 = rgb0 + rgbStride;
                // rgb1 and rgb2 may point past the last row when rWidth is 1 or 2. They are only
                // stepped forward, and any read through them is guarded by a rWidth test.
                byte* rgb2 = rgb1 + rgbStride;

                // This reuses the band loop's limit, so the blocks here cover the same columns as
                // the full blocks above. The corner columns are left for the block at the end.
                byte* rgbEnd2 = rgb0 + rgbDelta;

                byte* y0 = y;
                byte* y1 = y0 + ystride;
                byte* y2 = y1 + ystride;


                byte* uw = u;
                byte* vw = v;

                while (rgb0 != rgbEnd2)
                {
                    // n counts 4 pixels for each leftover row actually present, so rWidth 1, 2 or
                    // 3 gives 4, 8 or 12.
                    int n = 4;
                    int rSum = 0, gSum = 0, bSum = 0;

                    byte b0 = rgb0[0];
                    byte g0 = rgb0[1];
                    byte r0 = rgb0[2];
                    byte b1 = rgb0[3];
                    byte g1 = rgb0[4];
                    byte r1 = rgb0[5];
                    byte b2 = rgb0[6];
                    byte g2 = rgb0[7];
                    byte r2 = rgb0[8];
                    byte b3 = rgb0[9];
                    byte g3 = rgb0[10];
                    byte r3 = rgb0[11];

                    rSum += r0 + r1 + r2 + r3;
                    gSum += g0 + g1 + g2 + g3;
                    bSum += b0 + b1 + b2 + b3;

                    y0[0] = RGBToYUV.GetY(r0, g0, b0);
                    y0[1] = RGBToYUV.GetY(r1, g1, b1);
                    y0[2] = RGBToYUV.GetY(r2, g2, b2);
                    y0[3] = RGBToYUV.GetY(r3, g3, b3);

                    // The second and third rows are read, and their Y values written, only when
                    // that many rows remain. Their cursors are still advanced every block, so they
                    // stay aligned whenever they are used.
                    if (rWidth > 1)
                    {
                        n += 4;

                        byte b10 = rgb1[0];
                        byte g10 = rgb1[1];
                        byte r10 = rgb1[2];
                        byte b11 = rgb1[3];
                        byte g11 = rgb1[4];
                        byte r11 = rgb1[5];
                        byte b12 = rgb1[6];
                        byte g12 = rgb1[7];
                        byte r12 = rgb1[8];
                        byte b13 = rgb1[9];
                        byte g13 = rgb1[10];
                        byte r13 = rgb1[11];

                        rSum += r10 + r11 + r12 + r13;
                        gSum += g10 + g11 + g12 + g13;
                        bSum += b10 + b11 + b12 + b13;

                        y1[0] = RGBToYUV.GetY(r10, g10, b10);
                        y1[1] = RGBToYUV.GetY(r11, g11, b11);
                        y1[2] = RGBToYUV.GetY(r12, g12, b12);
                        y1[3] = RGBToYUV.GetY(r13, g13, b13);

                        if (rWidth > 2)
                        {
                            n += 4;

                            byte b20 = rgb2[0];
                            byte g20 = rgb2[1];
                            byte r20 = rgb2[2];
                            byte b21 = rgb2[3];
                            byte g21 = rgb2[4];
                            byte r21 = rgb2[5];
                            byte b22 = rgb2[6];
                            byte g22 = rgb2[7];
                            byte r22 = rgb2[8];
                            byte b23 = rgb2[9];
                            byte g23 = rgb2[10];
                            byte r23 = rgb2[11];

                            rSum += r20 + r21 + r22 + r23;
                            gSum += g20 + g21 + g22 + g23;
                            bSum += b20 + b21 + b22 + b23;

                            y2[0] = RGBToYUV.GetY(r20, g20, b20);
                            y2[1] = RGBToYUV.GetY(r21, g21, b21);
                            y2[2] = RGBToYUV.GetY(r22, g22, b22);
                            y2[3] = RGBToYUV.GetY(r23, g23, b23);
                        }
                    }

                    // The division uses the real pixel count. With rWidth 3, the sum over 12
                    // pixels is divided by 12.
                    rSum /= n;
                    gSum /= n;
                    bSum /= n;

                    uw[0] = RGBToYUV.GetU(rSum, gSum, bSum);
                    vw[0] = RGBToYUV.GetV(rSum, gSum, bSum);

                    // All three row cursors move 12 bytes, even rows that were not read, so that
                    // rgb1 and rgb2 line up with rgb0 for the next block.
                    rgb0 += 12;
                    rgb1 += 12;
                    rgb2 += 12;

                    y0 += 4;
                    y1 += 4;
                    y2 += 4;

                    ++uw;
                    ++vw;
                }


                // This is the bottom-right corner, with rWidth rows by rHeight columns. After the
                // loop, the cursors point at the corner's first pixel in each leftover row. It
                // produces the last sample of the last chroma row.
                if (rHeight > 0)
                {
                    // n starts at 1 for the first pixel and goes up by one for each extra pixel
                    // read, so it ends as rHeight times rWidth. With 2 columns and 3 rows it
                    // reaches 6.
                    int n = 1;
                    int rSum = 0, gSum = 0, bSum = 0;

                    byte b0 = rgb0[0];
                    byte g0 = rgb0[1];
                    byte r0 = rgb0[2];

                    rSum += r0;
                    gSum += g0;
                    bSum += b0;

                    y0[0] = RGBToYUV.GetY(r0, g0, b0);

                    if (rHeight > 1)
                    {
                        ++n;

                        // In the first leftover row, the second and third corner columns sit 3 and
                        // 6 bytes past the first, as in the right-edge block.
                        byte b10 = rgb0[3];
                        byte g10 = rgb0[4];
                        byte r10 = rgb0[5];

                        rSum += r10;
                        gSum += g10;
                        bSum += b10;

                        y0[1] = RGBToYUV.GetY(r10, g10, b10);

                        if (rHeight > 2)
                        {
                            ++n;

                            byte b20 = rgb0[6];
                            byte g20 = rgb0[7];
                            byte r20 = rgb0[8];

                            rSum += r20;
                            gSum += g20;
                            bSum += b20;

                            y0[2] = RGBToYUV.GetY(r20, g20, b20);
                        }
                    }

                    // The second corner row repeats the first row's column tests on rgb1 and y1,
                    // and only runs when at least two leftover rows exist.
                    if (rWidth > 1)
                    {
                        ++n;

                        byte b0w = rgb1[0];
                        byte g0w = rgb1[1];
                        byte r0w = rgb1[2];

                        rSum += r0w;
                        gSum += g0w;
                        bSum += b0w;

                        y1[0] = RGBToYUV.GetY(r0w, g0w, b0w);

                        if (rHeight > 1)
                        {
                            ++n;

                            byte b10w = rgb1[3];
                            byte g10w = rgb1[4];
                            byte r10w = rgb1[5];

                            rSum += r10w;
                            gSum += g10w;
                            bSum += b10w;

                            y1[1] = RGBToYUV.GetY(r10w, g10w, b10w);

                            if (rHeight > 2)
                            {
                                ++n;

                                byte b20w = rgb1[6];
                                byte g20w = rgb1[7];
                                byte r20w = rgb1[8];

                                rSum += r20w;
                                gSum += g20w;
                                bSum += b20w;

                                y1[2] = RGBToYUV.GetY(r20w, g20w, b20w);
                            }
                        }

                        // The third corner row is nested inside the second-row test, so it needs
                        // rWidth of 3.
                        if (rWidth > 2)
                        {
                            ++n;

                            byte b0ww = rgb2[0];
                            byte g0ww = rgb2[1];
                            byte r0ww = rgb2[2];

                            rSum += r0ww;
                            gSum += g0ww;
                            bSum += b0ww;

                            y2[0] = RGBToYUV.GetY(r0ww, g0ww, b0ww);

                            if (rHeight > 1)
                            {
                                ++n;

                                byte b10ww = rgb2[3];
                                byte g10ww = rgb2[4];
                                byte r10ww = rgb2[5];

                                rSum += r10ww;
                                gSum += g10ww;
                                bSum += b10ww;

                                y2[1] = RGBToYUV.GetY(r10ww, g10ww, b10ww);

                                if (rHeight > 2)
                                {
                                    ++n;

                                    byte b20ww = rgb2[6];
                                    byte g20ww = rgb2[7];
                                    byte r20ww = rgb2[8];

                                    rSum += r20ww;
                                    gSum += g20ww;
                                    bSum += b20ww;

                                    y2[2] = RGBToYUV.GetY(r20ww, g20ww, b20ww);
                                }
                            }
                        }
                    }

                    // Each channel sum is divided by the corner's pixel count. For a single corner
                    // pixel n is 1 and the pixel's own color passes through unchanged.
                    rSum /= n;
                    gSum /= n;
                    bSum /= n;
					
                    // The corner sample is written at the chroma cursor left after the bottom-row
                    // blocks, one past their last sample.
                    uw[0] = RGBToYUV.GetU(rSum, gSum, bSum);
                    vw[0] = RGBToYUV.GetV(rSum, gSum, bSum);
                }
            }
        }

        /// <summary>
        /// Follows the same four passes as the 3-byte converter, with the same plane sizes and the
        /// same order. Each pixel takes 4 bytes instead of 3, and only its first three bytes (blue,
        /// green, red) are read.
        /// </summary>
        public static void BGRX32_to_YUV410P(byte* rgb, int rgbStride, byte* y, int ystride, byte* u, int ustride, byte* v, int vstride, int width, int height)
        {
            // rWidth is the leftover row count and rHeight the leftover column count, exactly as
            // in the 3-byte converter.
            int rWidth = height % 4, rHeight = width % 4;
            byte* rgbEnd = rgb + rgbStride * (height - rWidth);
            // The row span covered by full blocks is counted at 4 bytes per pixel, so it is a
            // multiple of 16 and the 16-byte steps reach it exactly. For width 10 it is 32.
            int rgbDelta = 4 * (width - rHeight);

            for (int j = 0; rgb != rgbEnd; ++j)
            {
                byte* rgb0 = rgb;
                byte* rgb1 = rgb0 + rgbStride;
                byte* rgb2 = rgb1 + rgbStride;
                byte* rgb3 = rgb2 + rgbStride;

                byte* rgbEnd2 = rgb0 + rgbDelta;

                byte* y0 = y;
                byte* y1 = y0 + ystride;
                byte* y2 = y1 + ystride;
                byte* y3 = y2 + ystride;


                byte* uw = u;
                byte* vw = v;

                while (rgb0 != rgbEnd2)
                {
                    // Pixels start every 4 bytes, at offsets 0, 4, 8 and 12. Offsets 3, 7, 11 and
                    // 15 are skipped.
                    byte b0 = rgb0[0];
                    byte g0 = rgb0[1];
                    byte r0 = rgb0[2];
                    byte b1 = rgb0[4];
                    byte g1 = rgb0[5];
                    byte r1 = rgb0[6];
                    byte b2 = rgb0[8];
                    byte g2 = rgb0[9];
                    byte r2 = rgb0[10];
                    byte b3 = rgb0[12];
                    byte g3 = rgb0[13];
                    byte r3 = rgb0[14];

                    byte b10 = rgb1[0];
                    byte g10 = rgb1[1];
                    byte r10 = rgb1[2];
                    byte b11 = rgb1[4];
                    byte g11 = rgb1[5];
                    byte r11 = rgb1[6];
                    byte b12 = rgb1[8];
                    byte g12 = rgb1[9];
                    byte r12 = rgb1[10];
                    byte b13 = rgb1[12];
                    byte g13 = rgb1[13];
                    byte r13 = rgb1[14];

                    byte b20 = rgb2[0];
                    byte g20 = rgb2[1];
                    byte r20 = rgb2[2];
                    byte b21 = rgb2[4];
                    byte g21 = rgb2[5];
                    byte r21 = rgb2[6];
                    byte b22 = rgb2[8];
                    byte g22 = rgb2[9];
                    byte r22 = rgb2[10];
                    byte b23 = rgb2[12];
                    byte g23 = rgb2[13];
                    byte r23 = rgb2[14];

                    byte b30 = rgb3[0];
                    byte g30 = rgb3[1];
                    byte r30 = rgb3[2];
                    byte b31 = rgb3[4];
                    byte g31 = rgb3[5];
                    byte r31 = rgb3[6];
                    byte b32 = rgb3[8];
                    byte g32 = rgb3[9];
                    byte r32 = rgb3[10];
                    byte b33 = rgb3[12];
                    byte g33 = rgb3[13];
                    byte r33 = rgb3[14];

                    // Each pixel gets its own Y value at the matching position in the four Y rows.
                    y0[0] = RGBToYUV.GetY(r0, g0, b0);
                    y0[1] = RGBToYUV.GetY(r1, g1, b1);
                    y0[2] = RGBToYUV.GetY(r2, g2, b2);
                    y0[3] = RGBToYUV.GetY(r3, g3, b3);

                    y1[0] = RGBToYUV.GetY(r10, g10, b10);
                    y1[1] = RGBToYUV.GetY(r11, g11, b11);
                    y1[2] = RGBToYUV.GetY(r12, g12, b12);
                    y1[3] = RGBToYUV.GetY(r13, g13, b13);

                    y2[0] = RGBToYUV.GetY(r20, g20, b20);
                    y2[1] = RGBToYUV.GetY(r21, g21, b21);
                    y2[2] = RGBToYUV.GetY(r22, g22, b22);
                    y2[3] = RGBToYUV.GetY(r23, g23, b23);

                    y3[0] = RGBToYUV.GetY(r30, g30, b30);
                    y3[1] = RGBToYUV.GetY(r31, g31, b31);
                    y3[2] = RGBToYUV.GetY(r32, g32, b32);
                    y3[3] = RGBToYUV.GetY(r33, g33, b33);

                    // As in the 3-byte converter, bSum averages red and rSum averages blue. The
                    // (bSum, gSum, rSum) call order then puts the red average first.
                    int bSum = (r0 + r1 + r2 + r3 + r10 + r11 + r12 + r13 + r20 + r21 + r22 + r23 + r30 + r31 + r32 + r33) / 16;
                    int gSum = (g0 + g1 + g2 + g3 + g10 + g11 + g12 + g13 + g20 + g21 + g22 + g23 + g30 + g31 + g32 + g33) / 16;
                    int rSum = (b0 + b1 + b2 + b3 + b10 + b11 + b12 + b13 + b20 + b21 + b22 + b23 + b30 + b31 + b32 + b33) / 16;

                    // One U byte and one V byte are written per 4x4 block.
                    uw[0] = RGBToYUV.GetU(bSum, gSum, rSum);
                    vw[0] = RGBToYUV.GetV(bSum, gSum, rSum);

                    // The source cursors move by four 4-byte pixels, while Y and chroma move as in
                    // the 3-byte path.
                    rgb0 += 16;
                    rgb1 += 16;
                    rgb2 += 16;
                    rgb3 += 16;

                    y0 += 4;
                    y1 += 4;
                    y2 += 4;
                    y3 += 4;

                    ++uw;
                    ++vw;
                }

                // These are the right-edge leftover columns of the band. Each column is read at
                // the same offset from all four row pointers.
                if (rHeight > 0)
                {
                    // n grows by 4 per leftover column, each column being 4 rows tall.
                    int n = 4;
                    int rSum = 0, gSum = 0, bSum = 0;


                    byte b0 = rgb0[0];
                    byte g0 = rgb0[1];
                    byte r0 = rgb0[2];
                    byte b1 = rgb1[0];
                    byte g1 = rgb1[1];
                    byte r1 = rgb1[2];
                    byte b2 = rgb2[0];
                    byte g2 = rgb2[1];
                    byte r2 = rgb2[2];
                    byte b3 = rgb3[0];
                    byte g3 = rgb3[1];
                    byte r3 = rgb3[2];

                    rSum += r0 + r1 + r2 + r3;
                    gSum += g0 + g1 + g2 + g3;
                    bSum += b0 + b1 + b2 + b3;

                    // Y values for the first leftover column go to index 0 of each of the four Y
                    // rows.
                    y0[0] = RGBToYUV.GetY(r0, g0, b0);
                    y1[0] = RGBToYUV.GetY(r1, g1, b1);
                    y2[0] = RGBToYUV.GetY(r2, g2, b2);
                    y3[0] = RGBToYUV.GetY(r3, g3, b3);

                    if (rHeight > 1)
                    {
                        n += 4;

                        // The second leftover column sits 4 bytes past the first in each row.
                        byte b10 = rgb0[4];
                        byte g10 = rgb0[5];
                        byte r10 = rgb0[6];
                        byte b11 = rgb1[4];
                        byte g11 = rgb1[5];
                        byte r11 = rgb1[6];
                        byte b12 = rgb2[4];
                        byte g12 = rgb2[5];
                        byte r12 = rgb2[6];
                        byte b13 = rgb3[4];
                        byte g13 = rgb3[5];
                        byte r13 = rgb3[6];

                        rSum += r10 + r11 + r12 + r13;
                        gSum += g10 + g11 + g12 + g13;
                        bSum += b10 + b11 + b12 + b13;

                        y0[1] = RGBToYUV.GetY(r10, g10, b10);
                        y1[1] = RGBToYUV.GetY(r11, g11, b11);
                        y2[1] = RGBToYUV.GetY(r12, g12, b12);
                        y3[1] = RGBToYUV.GetY(r13, g13, b13);

                        if (rHeight > 2)
                        {
                            n += 4;

                            // A third leftover column starts 8 bytes past the first.
                            byte b20 = rgb0[8];
                            byte g20 = rgb0[9];
                            byte r20 = rgb0[10];
                            byte b21 = rgb1[8];
                            byte g21 = rgb1[9];
                            byte r21 = rgb1[10];
                            byte b22 = rgb2[8];
                            byte g22 = rgb2[9];
                            byte r22 = rgb2[10];
                            byte b23 = rgb3[8];
                            byte g23 = rgb3[9];
                            byte r23 = rgb3[10];

                            rSum += r20 + r21 + r22 + r23;
                            gSum += g20 + g21 + g22 + g23;
                            bSum += b20 + b21 + b22 + b23;

                            y0[2] = RGBToYUV.GetY(r20, g20, b20);
                            y1[2] = RGBToYUV.GetY(r21, g21, b21);
                            y2[2] = RGBToYUV.GetY(r22, g22, b22);
                            y3[2] = RGBToYUV.GetY(r23, g23, b23);
                        }
                    }
                    
                    // Dividing by n gives the true average over 4, 8 or 12 pixels.
                    rSum /= n;
                    gSum /= n;
                    bSum /= n;

                    // At this point rSum holds red, so the argument order matches the full-block
                    // call.
                    uw[0] = RGBToYUV.GetU(rSum, gSum, bSum);
                    vw[0] = RGBToYUV.GetV(rSum, gSum, bSum);
                }

                // Source and Y move four rows down, and the chroma planes move one row.
                rgb += rgbStride * 4;
                y += ystride * 4;
                u += ustride;
                v += vstride;
            }


            // This handles the 1 to 3 rows below the last full band. rgb still points at the first
            // of them because the band loop stopped there.
            if (rWidth > 0)
            {
                byte* rgb0 = rgb;
                byte* rgb1 = rgb0 + rgbStride;
                byte* rgb2 = rgb1 + rgbStride;

                // The bottom-row blocks stop at the same column as the full blocks, leaving the
                // corner columns.
                byte* rgbEnd2 = rgb0 + rgbDelta;

                byte* y0 = y;
                byte* y1 = y0 + ystride;
                byte* y2 = y1 + ystride;


                byte* uw = u;
                byte* vw = v;

                while (rgb0 != rgbEnd2)
                {
                    // n counts 4 pixels for each row present.
                    int n = 4;
                    int rSum = 0, gSum = 0, bSum = 0;

                    byte b0 = rgb0[0];
                    byte g0 = rgb0[1];
                    byte r0 = rgb0[2];
                    byte b1 = rgb0[4];
                    byte g1 = rgb0[5];
                    byte r1 = rgb0[6];
                    byte b2 = rgb0[8];
                    byte g2 = rgb0[9];
                    byte r2 = rgb0[10];
                    byte b3 = rgb0[12];
                    byte g3 = rgb0[13];
                    byte r3 = rgb0[14];

                    rSum += r0 + r1 + r2 + r3;
                    gSum += g0 + g1 + g2 + g3;
                    bSum += b0 + b1 + b2 + b3;

                    y0[0] = RGBToYUV.GetY(r0, g0, b0);
                    y0[1] = RGBToYUV.GetY(r1, g1, b1);
                    y0[2] = RGBToYUV.GetY(r2, g2, b2);
                    y0[3] = RGBToYUV.GetY(r3, g3, b3);

                    // The second and third rows are read only when they exist. Their cursors still
                    // advance every block.
                    if (rWidth > 1)
                    {
                        n += 4;

                        byte b10 = rgb1[0];
                        byte g10 = rgb1[1];
                        byte r10 = rgb1[2];
                        byte b11 = rgb1[4];
                        byte g11 = rgb1[5];
                        byte r11 = rgb1[6];
                        byte b12 = rgb1[8];
                        byte g12 = rgb1[9];
                        byte r12 = rgb1[10];
                        byte b13 = rgb1[12];
                        byte g13 = rgb1[13];
                        byte r13 = rgb1[14];

                        rSum += r10 + r11 + r12 + r13;
                        gSum += g10 + g11 + g12 + g13;
                        bSum += b10 + b11 + b12 + b13;

                        y1[0] = RGBToYUV.GetY(r10, g10, b10);
                        y1[1] = RGBToYUV.GetY(r11, g11, b11);
                        y1[2] = RGBToYUV.GetY(r12, g12, b12);
                        y1[3] = RGBToYUV.GetY(r13, g13, b13);

                        if (rWidth > 2)
                        {
                            n += 4;

                            byte b20 = rgb2[0];
                            byte g20 = rgb2[1];
                            byte r20 = rgb2[2];
                            byte b21 = rgb2[4];
                            byte g21 = rgb2[5];
                            byte r21 = rgb2[6];
                            byte b22 = rgb2[8];
                            byte g22 = rgb2[9];
                            byte r22 = rgb2[10];
                            byte b23 = rgb2[12];
                            byte g23 = rgb2[13];
                            byte r23 = rgb2[14];

                            rSum += r20 + r21 + r22 + r23;
                            gSum += g20 + g21 + g22 + g23;
                            bSum += b20 + b21 + b22 + b23;

                            y2[0] = RGBToYUV.GetY(r20, g20, b20);
                            y2[1] = RGBToYUV.GetY(r21, g21, b21);
                            y2[2] = RGBToYUV.GetY(r22, g22, b22);
                            y2[3] = RGBToYUV.GetY(r23, g23, b23);
                        }
                    }

                    // The average divides by 4, 8 or 12 depending on how many rows remain.
                    rSum /= n;
                    gSum /= n;
                    bSum /= n;

                    uw[0] = RGBToYUV.GetU(rSum, gSum, bSum);
                    vw[0] = RGBToYUV.GetV(rSum, gSum, bSum);

                    // All three cursors step 16 bytes together, keeping the row pointers aligned.
                    rgb0 += 16;
                    rgb1 += 16;
                    rgb2 += 16;

                    y0 += 4;
                    y1 += 4;
                    y2 += 4;

                    ++uw;
                    ++vw;
                }

                // This is the corner block, rWidth rows by rHeight columns. n ends as their
                // product, so 3 rows by 1 column gives 3.
                if (rHeight > 0)
                {
                    int n = 1;
                    int rSum = 0, gSum = 0, bSum = 0;

                    byte b0 = rgb0[0];
                    byte g0 = rgb0[1];
                    byte r0 = rgb0[2];

                    rSum += r0;
                    gSum += g0;
                    bSum += b0;

                    y0[0] = RGBToYUV.GetY(r0, g0, b0);

                    if (rHeight > 1)
                    {
                        ++n;

                        // In the first leftover row, the second and third corner columns sit 4 and
                        // 8 bytes past the first.
                        byte b10 = rgb0[4];
                        byte g10 = rgb0[5];
                        byte r10 = rgb0[6];

                        rSum += r10;
                        gSum += g10;
                        bSum += b10;

                        y0[1] = RGBToYUV.GetY(r10, g10, b10);

                        if (rHeight > 2)
                        {
                            ++n;

                            byte b20 = rgb0[8];
                            byte g20 = rgb0[9];
                            byte r20 = rgb0[10];

                            rSum += r20;
                            gSum += g20;
                            bSum += b20;

                            y0[2] = RGBToYUV.GetY(r20, g20, b20);
                        }
                    }

                    // The second corner row exists only when rWidth is at least 2, and it repeats
                    // the column tests on rgb1 and y1.
                    if (rWidth > 1)
                    {
                        ++n;

                        byte b0w = rgb1[0];
                        byte g0w = rgb1[1];
                        byte r0w = rgb1[2];

                        rSum += r0w;
                        gSum += g0w;
                        bSum += b0w;

                        y1[0] = RGBToYUV.GetY(r0w, g0w, b0w);

                        if (rHeight > 1)
                        {
                            ++n;

                            byte b10w = rgb1[4];
                            byte g10w = rgb1[5];
                            byte r10w = rgb1[6];

                            rSum += r10w;
                            gSum += g10w;
                            bSum += b10w;

                            y1[1] = RGBToYUV.GetY(r10w, g10w, b10w);

                            if (rHeight > 2)
                            {
                                ++n;

                                byte b20w = rgb1[8];
                                byte g20w = rgb1[9];
                                byte r20w = rgb1[10];

                                rSum += r20w;
                                gSum += g20w;
                                bSum += b20w;

                                y1[2] = RGBToYUV.GetY(r20w, g20w, b20w);
                            }
                        }

                        // The third corner row is nested inside the second-row test, so it runs
                        // only when rWidth is 3.
                        if (rWidth > 2)
                        {
                            ++n;

                            byte b0ww = rgb2[0];
                            byte g0ww = rgb2[1];
                            byte r0ww = rgb2[2];

                            rSum += r0ww;
                            gSum += g0ww;
                            bSum += b0ww;

                            y2[0] = RGBToYUV.GetY(r0ww, g0ww, b0ww);

                            if (rHeight > 1)
                            {
                                ++n;

                                byte b10ww = rgb2[4];
                                byte g10ww = rgb2[5];
                                byte r10ww = rgb2[6];

                                rSum += r10ww;
                                gSum += g10ww;
                                bSum += b10ww;

                                y2[1] = RGBToYUV.GetY(r10ww, g10ww, b10ww);

                                if (rHeight > 2)
                                {
                                    ++n;

                                    byte b20ww = rgb2[8];
                                    byte g20ww = rgb2[9];
                                    byte r20ww = rgb2[10];

                                    rSum += r20ww;
                                    gSum += g20ww;
                                    bSum += b20ww;

                                    y2[2] = RGBToYUV.GetY(r20ww, g20ww, b20ww);
                                }
                            }
                        }
                    }

                    // Each channel sum is divided by the corner pixel count. A single pixel's
                    // color passes through unchanged.
                    rSum /= n;
                    gSum /= n;
                    bSum /= n;

                    // The corner writes the last byte of the last chroma row, right after the
                    // bottom-row block samples.
                    uw[0] = RGBToYUV.GetU(rSum, gSum, bSum);
                    vw[0] = RGBToYUV.GetV(rSum, gSum, bSum);
                }
            }
        }

        /// <summary>
        /// Fills the Y plane from a gray source and sets every chroma sample to one constant, so
        /// the result has no color.
        /// </summary>
        public static void Y8_to_YUV410P(byte* src, int srcStride, byte* y, int ystride, byte* u, int ustride, byte* v, int vstride, int width, int height)
        {
            // Y8_to_Y8 gets the full width and height, so it must run before they are reassigned
            // below.
            Y8_to_Y8(src, srcStride, y, ystride, width, height);

            // The chroma fill uses dimensions from PixelColorUtils.Reduce with a factor of 4, one
            // entry per 4x4 block. Reassigning the parameters means any code added after this
            // point sees the reduced sizes.
            width = PixelColorUtils.Reduce(width, 4);
            height = PixelColorUtils.Reduce(height, 4);

            // 128 is the midpoint of the 8-bit chroma range, so each pixel keeps its luminance and
            // carries no color.
            PixelColorUtils.Fill(u, ustride, width, height, 128);
            PixelColorUtils.Fill(v, vstride, width, height, 128);
        }
        
        /// <summary>
        /// Does the same as the 8-bit gray path, except that the Y plane is filled by Y16_to_Y8.
        /// </summary>
        public static void Y16_to_YUV410P(byte* src, int srcStride, byte* y, int ystride, byte* u, int ustride, byte* v, int vstride, int width, int height)
        {
            // Y16_to_Y8 receives the same width and height as the 8-bit path. Source and
            // destination strides are in bytes.
            Y16_to_Y8(src, srcStride, y, ystride, width, height);

            // The reduction follows the luma call, which needs the unreduced sizes.
            width = PixelColorUtils.Reduce(width, 4);
            height = PixelColorUtils.Reduce(height, 4);

            // Both chroma planes get the 8-bit midpoint, so the output stays gray.
            PixelColorUtils.Fill(u, ustride, width, height, 128);
            PixelColorUtils.Fill(v, vstride, width, height, 128);
        }

        /// <summary>
        /// Registers nine conversions for YUV411P, one per RegisterConverter call, pairing it with
        /// itself, Y8, Y16, BGR24 and BGRX32. When YUV411P comes first, the packed targets are
        /// wrapped as planar-to-packed delegates. When it comes second, the sources are wrapped as
        /// packed-to-planar delegates.
        /// </summary>
        private static unsafe void RegisterYUV411PConverters()
        {
            ImageDataFormat yuv411p = ImageDataFormat.YUV411P;
            // Converting YUV411P to itself is mapped to CopyPlanarImage.
            RegisterConverter(yuv411p, yuv411p, CopyPlanarImage);
            RegisterConverter(yuv411p, ImageDataFormat.Y8,     Y8_to_Y8);
            RegisterConverter(yuv411p, ImageDataFormat.Y16,    Y8_to_Y16);
            // The explicit delegate types pick the planar-to-packed signature for these method
            // groups.
            RegisterConverter(yuv411p, ImageDataFormat.BGR24,  new UnsafePlanarToPackedConversionDelegate(YUV411P_to_BGR24));
            RegisterConverter(yuv411p, ImageDataFormat.BGRX32, new UnsafePlanarToPackedConversionDelegate(YUV411P_to_BGRX32));
            // The packed or gray sources use the packed-to-planar delegate type, with YUV411P as
            // the second format.
            RegisterConverter(ImageDataFormat.Y8,     yuv411p, new UnsafePackedToPlanarConversionDelegate(Y8_to_YUV411P));
            RegisterConverter(ImageDataFormat.Y16,    yuv411p, new UnsafePackedToPlanarConversionDelegate(Y16_to_YUV411P));
            RegisterConverter(ImageDataFormat.BGR24,  yuv411p, new UnsafePackedToPlanarConversionDelegate(BGR24_to_YUV411P));
            RegisterConverter(ImageDataFormat.BGRX32, yuv411p, new UnsafePackedToPlanarConversionDelegate(BGRX32_to_YUV411P));
        }
    }
}
