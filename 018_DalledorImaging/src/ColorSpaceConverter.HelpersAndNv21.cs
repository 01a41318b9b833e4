/*
 * Provides the private helpers ColorSpaceConverter uses to key converters by format pair, plus the
 * NV21 routines that convert to and from packed BGR with integer arithmetic. ConverterKey pairs a
 * source and target ImageDataFormat by instance identity, and ConverterKeyEqualityComparer applies
 * the same rule in hashed collections. YUVToRGB holds fixed-point decode factors and writers that
 * NV21_to_BGRX32 drives two rows and two columns at a time. RGBToYUV holds the encode formulas
 * used by BGR24_to_NV21 and BGRX32_to_NV21, which write one luma byte per pixel and one
 * interleaved V, U pair per 2x2 block. The pixel routines walk raw pointers using caller-given
 * strides, so callers must supply planes large enough for the width, height and strides.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

#endregion

namespace Dalledor.Imaging {

    public static partial class ColorSpaceConverter {

        #region Private Classes

        /// <summary>
        /// Identity is the pair of format instances, not their contents. Two distinct
        /// ImageDataFormat objects with the same Name give unequal keys.
        /// </summary>
        private struct ConverterKey : IEquatable<ConverterKey> {

            private readonly ImageDataFormat _sourceFormat;
            private readonly ImageDataFormat _targetFormat;

            #region Public Static Methods

            public static ConverterKey Create(ImageDataFormat sourceFormat, ImageDataFormat targetFormat) {
                return  new ConverterKey(sourceFormat, targetFormat);
            }

            /// <summary>
            /// Reads the converter's declared formats, so the key matches one made by
            /// Create(source, target) with the same two instances.
            /// </summary>
            public static ConverterKey Create(IColorConverter converter) {
                return new ConverterKey(converter.SourceFormat, converter.TargetFormat);
            }

            #endregion Public Static Methods

            #region Constructor

            private ConverterKey(ImageDataFormat sourceFormat, ImageDataFormat targetFormat) {
                _sourceFormat = sourceFormat;
                _targetFormat = targetFormat;
            }

            #endregion Constructor

            #region Operators

            /// <summary>
            /// Order matters: a key for A -&gt; B is not equal to one for B -&gt; A.
            /// </summary>
            public static bool operator == (ConverterKey left, ConverterKey right) {
                return ReferenceEquals(left._sourceFormat, right._sourceFormat) && ReferenceEquals(left._targetFormat, right._targetFormat);
            }

            /// <summary>
            /// This is the negation of == written out by De Morgan's rule. Keep the two operators
            /// in step if either changes.
            /// </summary>
            public static bool operator != (ConverterKey left, ConverterKey right) {
                return !ReferenceEquals(left._sourceFormat, right._sourceFormat) || !ReferenceEquals(left._targetFormat, right._targetFormat);
            }

            #endregion Operators

            #region Public Methods

            /// <summary>
            /// Null or an object of another type gives false; otherwise the result is the same as
            /// ==.
            /// </summary>
            public override bool Equals(object obj) {
                return (obj is ConverterKey key) && key == this;
            }

            public bool Equals(ConverterKey other) {
                return this == other;
            }

            /// <summary>
            /// Both formats must be non-null, or this throws a NullReferenceException, as ToString
            /// does. XOR ignores order, so A -&gt; B and B -&gt; A share a hash and are told apart
            /// only by ==.
            /// </summary>
            public override int GetHashCode() {
                return _sourceFormat.GetHashCode() ^ _targetFormat.GetHashCode();
            }

            public override string ToString() {
                return _sourceFormat.Name + " -> " + _targetFormat.Name;
            }

            #endregion Public Methods
        }

        /// <summary>
        /// Routes hashed lookups through the same reference-identity equality and hash as the key
        /// itself.
        /// </summary>
        private sealed class ConverterKeyEqualityComparer : IEqualityComparer<ConverterKey> {

            public bool Equals(ConverterKey x, ConverterKey y) {
                return x == y;
            }

            public int GetHashCode(ConverterKey obj) {
                return obj.GetHashCode();
            }
        }

        /// <summary>
        /// Decodes with fixed-point arithmetic. The luma term is (Y - 16) * YMultiplier, and each
        /// channel is clamp((luma term + chroma term) &gt;&gt; RShiftAmount), with chroma terms
        /// built from V - 128 and U - 128. Output bytes are ordered B, G, R.
        /// </summary>
        private static class YUVToRGB {

            /// <summary>
            /// A shift of 13 divides by 8192, so each multiplier over 8192 is its real factor. For
            /// example, 9535 / 8192 is about 1.164.
            /// </summary>
            public const int RShiftAmount = 13;
            public const int YMultiplier = 9535;
            /// <summary>
            /// NV21_to_BGRX32 writes these -16 and -128 offsets as literals, so a change here must
            /// be made there too.
            /// </summary>
            public const int YOffset = -16;
            public const int UOffset = -128;
            public const int VOffset = -128;
            public const int RVMultiplier = 13074;
            public const int GVMultiplier = -6660;
            public const int GUMultiplier = -3203;
            public const int BUMultiplier = 16531;

            #region Public Static Methods

            /// <summary>
            /// Writes one 3-byte B, G, R pixel from a luma term that is already offset and scaled.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public static unsafe void WriteBGRx1(byte* dst, int y0, int rc, int gc, int bc) {
                dst[0] = PixelColorUtils.ClampToByteRange((y0 + bc) >> RShiftAmount);
                dst[1] = PixelColorUtils.ClampToByteRange((y0 + gc) >> RShiftAmount);
                dst[2] = PixelColorUtils.ClampToByteRange((y0 + rc) >> RShiftAmount);
            }

            /// <summary>
            /// Same as WriteBGRx1, but it also sets the fourth byte to 255, so it fills 4 bytes.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public static unsafe void WriteBGRXx1(byte* dst, int y0, int rc, int gc, int bc) {
                dst[0] = PixelColorUtils.ClampToByteRange((y0 + bc) >> RShiftAmount);
                dst[1] = PixelColorUtils.ClampToByteRange((y0 + gc) >> RShiftAmount);
                dst[2] = PixelColorUtils.ClampToByteRange((y0 + rc) >> RShiftAmount);
                dst[3] = 255;
            }

            /// <summary>
            /// Reads one luma byte and builds the luma term itself. For example, luma 16 gives a
            /// term of 0.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public static unsafe void WriteBGRx1(byte* dst, byte* y, int rc, int gc, int bc) {
                int y0 = (*y + YOffset) * YMultiplier;
                dst[0] = PixelColorUtils.ClampToByteRange((y0 + bc) >> RShiftAmount);
                dst[1] = PixelColorUtils.ClampToByteRange((y0 + gc) >> RShiftAmount);
                dst[2] = PixelColorUtils.ClampToByteRange((y0 + rc) >> RShiftAmount);
            }

            /// <summary>
            /// Two adjacent pixels share one set of chroma terms and fill 6 bytes.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public static unsafe void WriteBGRx2(byte* dst, int y0, int y1, int rc, int gc, int bc) {
                dst[0] = PixelColorUtils.ClampToByteRange((y0 + bc) >> RShiftAmount);
                dst[1] = PixelColorUtils.ClampToByteRange((y0 + gc) >> RShiftAmount);
                dst[2] = PixelColorUtils.ClampToByteRange((y0 + rc) >> RShiftAmount);
                dst[3] = PixelColorUtils.ClampToByteRange((y1 + bc) >> RShiftAmount);
                dst[4] = PixelColorUtils.ClampToByteRange((y1 + gc) >> RShiftAmount);
                dst[5] = PixelColorUtils.ClampToByteRange((y1 + rc) >> RShiftAmount);
            }

            /// <summary>
            /// Four pixels share one set of chroma terms and fill 12 consecutive bytes.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public static unsafe void WriteBGRx4(byte* dst,
                                                 int y0, int y1, int y2, int y3,
                                                 int rc, int gc, int bc) {
                dst[ 0] = PixelColorUtils.ClampToByteRange((y0 + bc) >> RShiftAmount);
                dst[ 1] = PixelColorUtils.ClampToByteRange((y0 + gc) >> RShiftAmount);
                dst[ 2] = PixelColorUtils.ClampToByteRange((y0 + rc) >> RShiftAmount);
                dst[ 3] = PixelColorUtils.ClampToByteRange((y1 + bc) >> RShiftAmount);
                dst[ 4] = PixelColorUtils.ClampToByteRange((y1 + gc) >> RShiftAmount);
                dst[ 5] = PixelColorUtils.ClampToByteRange((y1 + rc) >> RShiftAmount);
                dst[ 6] = PixelColorUtils.ClampToByteRange((y2 + bc) >> RShiftAmount);
                dst[ 7] = PixelColorUtils.ClampToByteRange((y2 + gc) >> RShiftAmount);
                dst[ 8] = PixelColorUtils.ClampToByteRange((y2 + rc) >> RShiftAmount);
                dst[ 9] = PixelColorUtils.ClampToByteRange((y3 + bc) >> RShiftAmount);
                dst[10] = PixelColorUtils.ClampToByteRange((y3 + gc) >> RShiftAmount);
                dst[11] = PixelColorUtils.ClampToByteRange((y3 + rc) >> RShiftAmount);
            }

            /// <summary>
            /// Writes two 4-byte pixels with 255 in each fourth byte, 8 bytes in all.
            /// NV21_to_BGRX32 uses this for each row of a 2x2 block.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public static unsafe void WriteBGRXx2(byte* dst, int y0, int y1, int rc, int gc, int bc) {
                dst[0] = PixelColorUtils.ClampToByteRange((y0 + bc) >> RShiftAmount);
                dst[1] = PixelColorUtils.ClampToByteRange((y0 + gc) >> RShiftAmount);
                dst[2] = PixelColorUtils.ClampToByteRange((y0 + rc) >> RShiftAmount);
                dst[3] = 255;
                dst[4] = PixelColorUtils.ClampToByteRange((y1 + bc) >> RShiftAmount);
                dst[5] = PixelColorUtils.ClampToByteRange((y1 + gc) >> RShiftAmount);
                dst[6] = PixelColorUtils.ClampToByteRange((y1 + rc) >> RShiftAmount);
                dst[7] = 255;      
            }

            /// <summary>
            /// Four 4-byte pixels, 16 bytes, each with its fourth byte set to 255.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public static unsafe void WriteBGRXx4(byte* dst,
                                                  int y0, int y1, int y2, int y3,
                                                  int rc, int gc, int bc) {
                dst[ 0] = PixelColorUtils.ClampToByteRange((y0 + bc) >> RShiftAmount);
                dst[ 1] = PixelColorUtils.ClampToByteRange((y0 + gc) >> RShiftAmount);
                dst[ 2] = PixelColorUtils.ClampToByteRange((y0 + rc) >> RShiftAmount);
                dst[ 3] = 255;
                dst[ 4] = PixelColorUtils.ClampToByteRange((y1 + bc) >> RShiftAmount);
                dst[ 5] = PixelColorUtils.ClampToByteRange((y1 + gc) >> RShiftAmount);
                dst[ 6] = PixelColorUtils.ClampToByteRange((y1 + rc) >> RShiftAmount);
                dst[ 7] = 255;      
                dst[ 8] = PixelColorUtils.ClampToByteRange((y2 + bc) >> RShiftAmount);
                dst[ 9] = PixelColorUtils.ClampToByteRange((y2 + gc) >> RShiftAmount);
                dst[10] = PixelColorUtils.ClampToByteRange((y2 + rc) >> RShiftAmount);
                dst[11] = 255;
                dst[12] = PixelColorUtils.ClampToByteRange((y3 + bc) >> RShiftAmount);
                dst[13] = PixelColorUtils.ClampToByteRange((y3 + gc) >> RShiftAmount);
                dst[14] = PixelColorUtils.ClampToByteRange((y3 + rc) >> RShiftAmount);
                dst[15] = 255;
            }

            /// <summary>
            /// Reads y[0] and y[1] and builds both luma terms itself before writing 6 bytes.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public static unsafe void WriteBGRx2(byte* dst, byte* y, int rc, int gc, int bc) {
                int y0 = (*y + YOffset) * YMultiplier;
                dst[0] = PixelColorUtils.ClampToByteRange((y0 + bc) >> RShiftAmount);
                dst[1] = PixelColorUtils.ClampToByteRange((y0 + gc) >> RShiftAmount);
                dst[2] = PixelColorUtils.ClampToByteRange((y0 + rc) >> RShiftAmount);
                int y1 = (y[1] + YOffset) * YMultiplier;
                dst[3] = PixelColorUtils.ClampToByteRange((y1 + bc) >> RShiftAmount);
                dst[4] = PixelColorUtils.ClampToByteRange((y1 + gc) >> RShiftAmount);
                dst[5] = PixelColorUtils.ClampToByteRange((y1 + rc) >> RShiftAmount);
            }

            #endregion Public Static Methods
        }

        /// <summary>
        /// Encodes with 8 fractional bits. Adding 128 before the &gt;&gt; 8 rounds the result, and
        /// the offset of 16 for luma or 128 for chroma is added afterwards.
        /// </summary>
        private static class RGBToYUV {

            #region Public Static Methods

            /// <summary>
            /// For example, white 255, 255, 255 gives (56100 + 128) &gt;&gt; 8 = 219, plus 16,
            /// which is 235. Black gives 16.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public static byte GetY(byte r, byte g, byte b) {
                return (byte)(((  66 * r + 129 * g +  25 * b + 128) >> 8) + 16);
            }

            /// <summary>
            /// For byte inputs the result stays within 16 to 240. Any gray has coefficients summing
            /// to zero, so it gives exactly 128.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public static byte GetU(byte r, byte g, byte b) {
                return (byte)(((- 38 * r -  74 * g + 112 * b + 128) >> 8) + 128);
            }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public static byte GetV(byte r, byte g, byte b) {
                return (byte)((( 112 * r - 94 * g -  18 * b + 128) >> 8) + 128);
            }

            /// <summary>
            /// These int overloads serve the averaged block colors. Averages of byte values stay
            /// within 0 to 255, so the results match the byte overloads.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public static byte GetY(int r, int g, int b) {
                return (byte)((( 66 * r + 129 * g +  25 * b + 128) >> 8) + 16);
            }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public static byte GetU(int r, int g, int b) {
                return (byte)(((-38 * r -  74 * g + 112 * b + 128) >> 8) + 128);
            }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public static byte GetV(int r, int g, int b) {
                return (byte)((( 112 * r - 94 * g -  18 * b + 128) >> 8) + 128);
            }

            #endregion Public Static Methods
        }

        #endregion Private Classes

        #region Public Static Methods

        /// <summary>
        /// NV21 input has one luma byte per pixel, plus one chroma row per two luma rows holding a
        /// V, U byte pair for each two columns. Each 2x2 block of output pixels shares one pair.
        /// The output is 4 bytes per pixel.
        /// </summary>
        public static unsafe void NV21_to_BGRX32(byte* y, int ystride, byte* uv, int uvstride, byte* _unused0, int _unused1, byte* rgb, int rgbStride, int width, int height) {
            // see https://en.wikipedia.org/wiki/YUV

            byte* y0 = y;
            // The second-row pointers are taken before the strides are doubled below. After that,
            // both row pointers move two rows per pass.
            byte* y1 = y0 + ystride;
            byte* p0 = rgb;
            byte* p1 = p0 + rgbStride;

            // Odd remainders are handled after the paired loops. For example, width 5 gives exw 1,
            // so the inner loop covers 4 columns and the fifth column is done singly.
            int exh = height % 2;
            int exw = width % 2;

            byte* qdy = y + ystride * (height - exh);

            // qdy was computed with the single-row stride, so it points just past the last full
            // row pair. For example, height 5 stops after two passes, leaving row 4 for the exh
            // branch.
            ystride *= 2;
            rgbStride *= 2;

            // The loop ends on exact pointer equality. With a height under 2 it never runs.
            while (y0 != qdy) {

                byte* qy0 = y0;
                byte* qy1 = y1;

                // Width minus exw is even and the pointer steps by 2, so it lands on qdx exactly.
                byte* qdx = y0 + width - exw;
                byte* quv = uv;
                byte* q0 = p0;
                byte* q1 = p1;

                while (qy0 != qdx) {

                    // Subtracting 128 centers chroma at zero, so a byte of 128 adds no color.
                    int vbase = quv[0] - 128;
                    int ubase = quv[1] - 128;

                    // The first chroma byte feeds the red term and the second feeds blue.
                    int rc = YUVToRGB.RVMultiplier * vbase;
                    int gc = YUVToRGB.GVMultiplier * vbase + YUVToRGB.GUMultiplier * ubase;
                    int bc = YUVToRGB.BUMultiplier * ubase;

                    // For example, luma 235 with both chroma bytes at 128 gives (219 * 9535) >> 13
                    // = 254 in each channel, and luma 16 gives 0.
                    YUVToRGB.WriteBGRXx2(q0, ((int)qy0[0] - 16) * YUVToRGB.YMultiplier,
                                             ((int)qy0[1] - 16) * YUVToRGB.YMultiplier,
                                             rc, gc, bc);
                    YUVToRGB.WriteBGRXx2(q1, ((int)qy1[0] - 16) * YUVToRGB.YMultiplier,
                                             ((int)qy1[1] - 16) * YUVToRGB.YMultiplier,
                                             rc, gc, bc);

                    // Each step consumes 2 luma bytes per row and one V, U pair, and writes 8
                    // output bytes per row.
                    qy0 += 2;
                    qy1 += 2;
                    quv += 2;
                    q0 += 8;
                    q1 += 8;
                }

                // The odd last column uses the pair just past the last full block, and writes one
                // pixel in each of the two rows.
                if (exw > 0) {

                    int vbase = quv[0] - 128;
                    int ubase = quv[1] - 128;

                    int rc = YUVToRGB.RVMultiplier * vbase;
                    int gc = YUVToRGB.GVMultiplier * vbase + YUVToRGB.GUMultiplier * ubase;
                    int bc = YUVToRGB.BUMultiplier * ubase;

                    YUVToRGB.WriteBGRXx1(q0, ((int)qy0[0] - 16) * YUVToRGB.YMultiplier, rc, gc, bc);
                    YUVToRGB.WriteBGRXx1(q1, ((int)qy1[0] - 16) * YUVToRGB.YMultiplier, rc, gc, bc);
                }

                // Two luma rows and two output rows are done, but only one chroma row, since each
                // chroma row serves a row pair.
                y0 += ystride;
                y1 += ystride;
                uv += uvstride;

                p0 += rgbStride;
                p1 += rgbStride;
            }

            // y0, uv and p0 now point at the lone last row and the chroma row after the last one
            // used. Only that single row is written.
            if (exh > 0) {

                byte* qy0 = y0;
                byte* qdx = y0 + width - exw;
                byte* quv = uv;
                byte* q0 = p0;

                while (qy0 != qdx) {

                    int vbase = quv[0] - 128;
                    int ubase = quv[1] - 128;

                    int rc = YUVToRGB.RVMultiplier * vbase;
                    int gc = YUVToRGB.GVMultiplier * vbase + YUVToRGB.GUMultiplier * ubase;
                    int bc = YUVToRGB.BUMultiplier * ubase;

                    YUVToRGB.WriteBGRXx2(q0, ((int)qy0[0] - 16) * YUVToRGB.YMultiplier,
                                             ((int)qy0[1] - 16) * YUVToRGB.YMultiplier,
                                             rc, gc, bc);
                    qy0 += 2;
                    quv += 2;
                    q0 += 8;
                }

                // The bottom-right pixel when both width and height are odd.
                if (exw > 0) {

                    int vbase = quv[0] - 128;
                    int ubase = quv[1] - 128;

                    int rc = YUVToRGB.RVMultiplier * vbase;
                    int gc = YUVToRGB.GVMultiplier * vbase + YUVToRGB.GUMultiplier * ubase;
                    int bc = YUVToRGB.BUMultiplier * ubase;

                    YUVToRGB.WriteBGRXx1(q0, ((int)qy0[0] - 16) * YUVToRGB.YMultiplier, rc, gc, bc);
                }
            }
        }

        /// <summary>
        /// Reads 3-byte B, G, R pixels. It writes one luma byte per pixel and, through v, one V, U
        /// pair per 2x2 block, taken from the block's averaged color. Luma uses each pixel
        /// unaveraged.
        /// </summary>
        public static unsafe void BGR24_to_NV21(byte* rgb, int rgbStride, byte* y, int ystride, byte* v, int uvstride, byte* _unused0, int _unused1, int width, int height) {
            int exh = height % 2;
            int exw = width % 2;

            // calculating Y and V scross rows almost the same as implemented in https://msdn.microsoft.com/en-us/library/windows/hardware/hh161923.aspx
            // there all rows converted with offsets to odd and even rows, the distinction is UV here is the same for both rows, and differes for NV21* variant in design from https://msdn.microsoft.com/en-us/library/windows/hardware/hh161924.aspx

            byte* qdy = rgb + rgbStride * (height - exh);
            // The byte length of the even-width part of a row. For example, width 5 gives 12
            // bytes, which is two pixel pairs.
            int baseShift = 3 * (width - exw);
            // Advances two source rows per pass. Heights under 2 skip straight to the odd-row
            // branch.
            while (rgb != qdy) {

                byte* p0 = rgb;
                byte* p1 = p0 + rgbStride;

                byte* qdx = p0 + baseShift;

                byte* qy0 = y;
                byte* qy1 = qy0 + ystride;
                byte* quv = v;

                while (p0 != qdx) {

                    byte b00 = p0[0];
                    byte g00 = p0[1];
                    byte r00 = p0[2];

                    // The second pixel of the pair starts 3 bytes in.
                    byte b01 = p0[3];
                    byte g01 = p0[4];
                    byte r01 = p0[5];

                    byte b10 = p1[0];
                    byte g10 = p1[1];
                    byte r10 = p1[2];

                    byte b11 = p1[3];
                    byte g11 = p1[4];
                    byte r11 = p1[5];

                    qy0[0] = RGBToYUV.GetY(r00, g00, b00);
                    qy0[1] = RGBToYUV.GetY(r01, g01, b01);

                    qy1[0] = RGBToYUV.GetY(r10, g10, b10);
                    qy1[1] = RGBToYUV.GetY(r11, g11, b11);

                    // Integer average of four samples, truncated. For example, 255, 255, 255 and
                    // 254 give 254.
                    int rb = (r00 + r01 + r10 + r11) / 4;
                    int gb = (g00 + g01 + g10 + g11) / 4;
                    int bb = (b00 + b01 + b10 + b11) / 4;

                    // V is written before U. This is the order NV21_to_BGRX32 reads back, with
                    // quv[0] feeding red.
                    quv[0] = RGBToYUV.GetV(rb, gb, bb);
                    quv[1] = RGBToYUV.GetU(rb, gb, bb);

                    // 6 bytes is two 3-byte pixels. Luma moves 2 and the chroma row moves one
                    // pair.
                    p0 += 6;
                    p1 += 6;
                    qy0 += 2;
                    qy1 += 2;
                    quv += 2;
                }

                // The odd last column averages only its two vertical pixels. For example, red 255
                // and 254 give 254.
                if (exw > 0) {

                    byte b00 = p0[0];
                    byte g00 = p0[1];
                    byte r00 = p0[2];

                    byte b10 = p1[0];
                    byte g10 = p1[1];
                    byte r10 = p1[2];

                    qy0[0] = RGBToYUV.GetY(r00, g00, b00);

                    qy1[0] = RGBToYUV.GetY(r10, g10, b10);

                    int rb = (r00 + r10) / 2;
                    int gb = (g00 + g10) / 2;
                    int bb = (b00 + b10) / 2;

                    quv[0] = RGBToYUV.GetV(rb, gb, bb);
                    quv[1] = RGBToYUV.GetU(rb, gb, bb);
                }

                // Two source and luma rows are done, but one chroma row.
                rgb += rgbStride * 2;
                y += ystride * 2;
                v += uvstride;
            }

            // The lone last row averages horizontal pairs only, since there is no row below to
            // pair with.
            if (exh > 0) {

                byte* p0 = rgb;

                byte* qdx = p0 + baseShift;

                byte* qy0 = y;
                byte* quv = v;

                while (p0 != qdx) {

                    byte b00 = p0[0];
                    byte g00 = p0[1];
                    byte r00 = p0[2];

                    byte b01 = p0[3];
                    byte g01 = p0[4];
                    byte r01 = p0[5];

                    qy0[0] = RGBToYUV.GetY(r00, g00, b00);
                    qy0[1] = RGBToYUV.GetY(r01, g01, b01);

                    int rb = (r00 + r01) / 2;
                    int gb = (g00 + g01) / 2;
                    int bb = (b00 + b01) / 2;

                    quv[0] = RGBToYUV.GetV(rb, gb, bb);
                    quv[1] = RGBToYUV.GetU(rb, gb, bb);

                    p0 += 6;
                    qy0 += 2;
                    quv += 2;
                }

                // The corner pixel has nothing to pair with, so its chroma comes from its own
                // color unaveraged.
                if (exw > 0) {

                    byte b00 = p0[0];
                    byte g00 = p0[1];
                    byte r00 = p0[2];

                    qy0[0] = RGBToYUV.GetY(r00, g00, b00);
                    quv[0] = RGBToYUV.GetV(r00, g00, b00);
                    quv[1] = RGBToYUV.GetU(r00, g00, b00);
                }
            }
        }

        /// <summary>
        /// Same walk and averaging as BGR24_to_NV21, but with 4 bytes per pixel. The fourth byte of
        /// each pixel is never read.
        /// </summary>
        public static unsafe void BGRX32_to_NV21(byte* rgb, int rgbStride, byte* y, int ystride, byte* v, int uvstride, byte* _unused0, int _unused1, int width, int height) {
            int exh = height % 2;
            int exw = width % 2;

            // calculating Y and V scross rows almost the same as implemented in https://msdn.microsoft.com/en-us/library/windows/hardware/hh161923.aspx
            // there all rows converted with offsets to odd and even rows, the distinction is UV here is the same for both rows, and differes for NV21* variant in design from https://msdn.microsoft.com/en-us/library/windows/hardware/hh161924.aspx

            byte* qdy = rgb + rgbStride * (height - exh);
            // For example, width 5 gives 16 bytes, which is two 4-byte pixel pairs.
            int baseShift = 4 * (width - exw);
            while (rgb != qdy) {

                byte* p0 = rgb;
                byte* p1 = p0 + rgbStride;

                byte* qdx = p0 + baseShift;

                byte* qy0 = y;
                byte* qy1 = qy0 + ystride;
                byte* quv = v;

                while (p0 != qdx) {

                    byte b00 = p0[0];
                    byte g00 = p0[1];
                    byte r00 = p0[2];

                    // The second pixel starts 4 bytes in, skipping the first pixel's fourth byte.
                    byte b01 = p0[4];
                    byte g01 = p0[5];
                    byte r01 = p0[6];

                    byte b10 = p1[0];
                    byte g10 = p1[1];
                    byte r10 = p1[2];

                    byte b11 = p1[4];
                    byte g11 = p1[5];
                    byte r11 = p1[6];

                    qy0[0] = RGBToYUV.GetY(r00, g00, b00);
                    qy0[1] = RGBToYUV.GetY(r01, g01, b01);

                    qy1[0] = RGBToYUV.GetY(r10, g10, b10);
                    qy1[1] = RGBToYUV.GetY(r11, g11, b11);

                    int rb = (r00 + r01 + r10 + r11) / 4;
                    int gb = (g00 + g01 + g10 + g11) / 4;
                    int bb = (b00 + b01 + b10 + b11) / 4;

                    quv[0] = RGBToYUV.GetV(rb, gb, bb);
                    quv[1] = RGBToYUV.GetU(rb, gb, bb);

                    // 8 bytes is two 4-byte pixels.
                    p0 += 8;
                    p1 += 8;
                    qy0 += 2;
                    qy1 += 2;
                    quv += 2;
                }

                // Odd last column: vertical pair average, as in the 3-byte variant.
                if (exw > 0) {

                    byte b00 = p0[0];
                    byte g00 = p0[1];
                    byte r00 = p0[2];

                    byte b10 = p1[0];
                    byte g10 = p1[1];
                    byte r10 = p1[2];

                    qy0[0] = RGBToYUV.GetY(r00, g00, b00);

                    qy1[0] = RGBToYUV.GetY(r10, g10, b10);

                    int rb = (r00 + r10) / 2;
                    int gb = (g00 + g10) / 2;
                    int bb = (b00 + b10) / 2;

                    quv[0] = RGBToYUV.GetV(rb, gb, bb);
                    quv[1] = RGBToYUV.GetU(rb, gb, bb);
                }

                rgb += rgbStride * 2;
                y += ystride * 2;
                v += uvstride;
            }

            // Lone last row: horizontal pair averages.
            if (exh > 0) {

                byte* p0 = rgb;

                byte* qdx = p0 + baseShift;

                byte* qy0 = y;
                byte* quv = v;

                while (p0 != qdx) {

                    byte b00 = p0[0];
                    byte g00 = p0[1];
                    byte r00 = p0[2];

                    byte b01 = p0[4];
                    byte g01 = p0[5];
                    byte r01 = p0[6];

                    qy0[0] = RGBToYUV.GetY(r00, g00, b00);
                    qy0[1] = RGBToYUV.GetY(r01, g01, b01);

                    int rb = (r00 + r01) / 2;
                    int gb = (g00 + g01) / 2;
                    int bb = (b00 + b01) / 2;

                    quv[0] = RGBToYUV.GetV(rb, gb, bb);
                    quv[1] = RGBToYUV.GetU(rb, gb, bb);

                    p0 += 8;
                    qy0 += 2;
                    quv += 2;
                }

                // Corner pixel: its own color gives the chroma pair.
                if (exw > 0) {

                    byte b00 = p0[0];
                    byte g00 = p0[1];
                    byte r00 = p0[2];

                    qy0[0] = RGBToYUV.GetY(r00, g00, b00);
                    quv[0] = RGBToYUV.GetV(r00, g00, b00);
                    quv[1] = RGBToYUV.GetU(r00, g00, b00);
                }
            }
        }

        /// <summary>
        /// The luma plane is handed to Y8_to_Y8 unchanged in value. The chroma plane is filled with
        /// 128, which NV21_to_BGRX32 maps to zero color, so the result decodes as gray.
        /// </summary>
        public static unsafe void Y8_to_NV21(byte* src, int srcStride, byte* y, int ystride, byte* v, int uvstride, byte* _unused0, int _unused1, int width, int height) {
            Y8_to_Y8(src, srcStride, y, ystride, width, height);

            // The chroma plane's dimensions come from Reduce with a factor of 2. Each chroma row
            // holds a V and U byte per sample, hence width * 2 bytes.
            width = PixelColorUtils.Reduce(width, 2);
            height = PixelColorUtils.Reduce(height, 2);

            PixelColorUtils.Fill(v, uvstride, width * 2, height, 128);
        }

        /// <summary>
        /// The luma plane receives the high byte of each 16-bit sample through Y16_to_Y8, one byte
        /// per pixel under the caller's stride. Chroma is set to neutral as in Y8_to_NV21.
        /// </summary>
        public static unsafe void Y16_to_NV21(byte* src, int srcStride, byte* y, int ystride, byte* v, int uvstride, byte* _unused0, int _unused1, int width, int height) {
            Y16_to_Y8(src, srcStride, y, ystride, width, height);

            // The chroma plane is sized exactly as in Y8_to_NV21.
            width = PixelColorUtils.Reduce(width, 2);
            height = PixelColorUtils.Reduce(height, 2);

            PixelColorUtils.Fill(v, uvstride, width * 2, height, 128);
        }

        #endregion Public Static Methods
    }
}
