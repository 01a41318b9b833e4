/*
 * Converts between packed BGR24 or BGRX32 pixels, grayscale buffers, and the YUV 4:2:2, YUV 4:4:4,
 * NV12 and NV21 layouts, all through raw pointers with caller-supplied row strides. Encoders read
 * the blue, green and red bytes of each pixel and write one luma value per pixel through RGBToYUV.
 * Each chroma sample comes from the average of the pixels it covers. Decoders remove the 128
 * chroma offset and the 16 luma offset, compute the chroma terms once per chroma sample, and pass
 * them to the YUVToRGB writers. Odd widths and heights are handled in separate tail steps after
 * the main loops. The Register methods add these routines to the converter table for each pair of
 * source and target formats.
 */
namespace Dalledor.Imaging
{
	public static partial class ColorSpaceConverter
	{
		/// <summary>
		/// Writes full-resolution luma and one U and one V byte for each horizontal pixel pair, so
		/// the chroma planes are half as wide but keep every row. Rows end by an equality test
		/// against rgbEnd, so a height of zero writes nothing.
		/// </summary>
		public static unsafe void BGR24_to_YUV422P(byte* rgb, int rgbStride, byte* y, int ystride, byte* u, int ustride, byte* v, int vstride, int width, int height)
		{
			// w is 1 for odd widths; the pair loop then covers width - 1 pixels and the last pixel
			// is handled on its own afterwards. Example: width 5 gives w = 1 and m = 12 bytes, so
			// the loop runs two pairs, then pixel 5 is handled alone.
			int w = width % 2;
			byte* rgbEnd = rgb + rgbStride * height;
			int m = 3 * (width - w);

			for (; rgb != rgbEnd; rgb += rgbStride, y += ystride, u += ustride, v += vstride)
			{
				byte* rgbPtr = rgb;
				byte* rgbPtrEnd = rgbPtr + m;
				byte* yPtr = y, uPtr = u, vPtr = v;

				// Each step consumes two 3-byte BGR pixels and writes two luma bytes plus one byte
				// in each chroma plane.
				for (; rgbPtr != rgbPtrEnd; rgbPtr += 6, yPtr += 2, ++uPtr, ++vPtr)
				{
					byte b0 = rgbPtr[0], g0 = rgbPtr[1], r0 = rgbPtr[2];
					byte b1 = rgbPtr[3], g1 = rgbPtr[4], r1 = rgbPtr[5];

					yPtr[0] = RGBToYUV.GetY(r0, g0, b0);
					yPtr[1] = RGBToYUV.GetY(r1, g1, b1);

					// Integer division truncates, so red values 255 and 0 average to 127.
					int r = (r0 + r1) / 2;
					int g = (g0 + g1) / 2;
					int b = (b0 + b1) / 2;

					uPtr[0] = RGBToYUV.GetU(r, g, b);
					vPtr[0] = RGBToYUV.GetV(r, g, b);
				}

				// The odd final pixel has no partner, so its chroma comes from its own color
				// without averaging.
				if (w > 0)
				{
					byte b0 = rgbPtr[0], g0 = rgbPtr[1], r0 = rgbPtr[2];

					yPtr[0] = RGBToYUV.GetY(r0, g0, b0);
					uPtr[0] = RGBToYUV.GetU(r0, g0, b0);
					vPtr[0] = RGBToYUV.GetV(r0, g0, b0);
				}
			}
		}
		
		/// <summary>
		/// Works like the BGR24 version except that pixels are 4 bytes wide; the fourth byte of
		/// each pixel is never read.
		/// </summary>
		public static unsafe void BGRX32_to_YUV422P(byte* rgb, int rgbStride, byte* y, int ystride, byte* u, int ustride, byte* v, int vstride, int width, int height)
		{
			int w = width % 2;
			byte* rgbEnd = rgb + rgbStride * height;
			int m = 4 * (width - w);

			for (; rgb != rgbEnd; rgb += rgbStride, y += ystride, u += ustride, v += vstride)
			{
				byte* rgbPtr = rgb;
				byte* rgbPtrEnd = rgbPtr + m;
				byte* yPtr = y, uPtr = u, vPtr = v;

				for (; rgbPtr != rgbPtrEnd; rgbPtr += 8, yPtr += 2, ++uPtr, ++vPtr)
				{
					byte b0 = rgbPtr[0], g0 = rgbPtr[1], r0 = rgbPtr[2];
					// The second pixel of the pair starts at offset 4, which skips the first
					// pixel's fourth byte.
					byte b1 = rgbPtr[4], g1 = rgbPtr[5], r1 = rgbPtr[6];

					yPtr[0] = RGBToYUV.GetY(r0, g0, b0);
					yPtr[1] = RGBToYUV.GetY(r1, g1, b1);

					int r = (r0 + r1) / 2;
					int g = (g0 + g1) / 2;
					int b = (b0 + b1) / 2;

					uPtr[0] = RGBToYUV.GetU(r, g, b);
					vPtr[0] = RGBToYUV.GetV(r, g, b);
				}

				if (w > 0)
				{
					byte b0 = rgbPtr[0], g0 = rgbPtr[1], r0 = rgbPtr[2];

					yPtr[0] = RGBToYUV.GetY(r0, g0, b0);
					uPtr[0] = RGBToYUV.GetU(r0, g0, b0);
					vPtr[0] = RGBToYUV.GetV(r0, g0, b0);
				}
			}
		}

		/// <summary>
		/// Copies the luma plane unchanged and fills both chroma planes with 128. The decoders here
		/// subtract 128 from chroma, so this value means no color.
		/// </summary>
		public static unsafe void Y8_to_YUV422P(byte* src, int srcStride, byte* y, int ystride, byte* u, int ustride, byte* v, int vstride, int width, int height)
		{
			Y8_to_Y8(src, srcStride, y, ystride, width, height);

			// The chroma width is derived from the luma width with Reduce before filling; the
			// height is kept because 4:2:2 keeps every row.
			width = PixelColorUtils.Reduce(width, 2);

			PixelColorUtils.Fill(u, ustride, width, height, 128);
			PixelColorUtils.Fill(v, vstride, width, height, 128);
		}

		/// <summary>
		/// Works like Y8_to_YUV422P, except that the 16-bit source samples go through Y16_to_Y8
		/// first.
		/// </summary>
		public static unsafe void Y16_to_YUV422P(byte* src, int srcStride, byte* y, int ystride, byte* u, int ustride, byte* v, int vstride, int width, int height)
		{
			Y16_to_Y8(src, srcStride, y, ystride, width, height);

			width = PixelColorUtils.Reduce(width, 2);

			PixelColorUtils.Fill(u, ustride, width, height, 128);
			PixelColorUtils.Fill(v, vstride, width, height, 128);
		}

		/// <summary>
		/// Registers conversions in both directions between YUV 4:4:4 and the packed and grayscale
		/// formats. A 4:4:4 to 4:4:4 conversion uses a planar copy. Conversions to Y8 and Y16 reuse
		/// the single-plane Y8 routines.
		/// </summary>
		private static unsafe void RegisterYUV444PConverters()
		{
			ImageDataFormat yuv444p = ImageDataFormat.YUV444P;

			RegisterConverter(yuv444p, yuv444p, CopyPlanarImage);
			RegisterConverter(yuv444p, ImageDataFormat.Y8, Y8_to_Y8);
			RegisterConverter(yuv444p, ImageDataFormat.Y16, Y8_to_Y16);
			RegisterConverter(yuv444p, ImageDataFormat.BGR24, new UnsafePlanarToPackedConversionDelegate(YUV444P_to_BGR24));
			RegisterConverter(yuv444p, ImageDataFormat.BGRX32, new UnsafePlanarToPackedConversionDelegate(YUV444P_to_BGRX32));

			RegisterConverter(ImageDataFormat.Y8, yuv444p, new UnsafePackedToPlanarConversionDelegate(Y8_to_YUV444P));
			RegisterConverter(ImageDataFormat.Y16, yuv444p, new UnsafePackedToPlanarConversionDelegate(Y16_to_YUV444P));
			RegisterConverter(ImageDataFormat.BGR24, yuv444p, new UnsafePackedToPlanarConversionDelegate(BGR24_to_YUV444P));
			RegisterConverter(ImageDataFormat.BGRX32, yuv444p, new UnsafePackedToPlanarConversionDelegate(BGRX32_to_YUV444P));
		}

		/// <summary>
		/// Every pixel has its own U and V byte, so the chroma terms are computed per pixel and all
		/// three planes advance together.
		/// </summary>
		public static unsafe void YUV444P_to_BGR24(byte* y, int ystride, byte* u, int ustride, byte* v, int vstride, byte* rgb, int rgbStride, int width, int height)
		{
			byte* yData = y;
			byte* rgbData = rgb;
			// The row loop ends by equality with this pointer, so ystride * height must land on it
			// exactly; a height of zero means no rows.
			byte* yDataEnd = y + ystride * height;

			for (; yData != yDataEnd; yData += ystride, u += ustride, v += vstride, rgbData += rgbStride)
			{
				byte* yLine = yData;
				byte* yDataEndX = yLine + width;
				byte* uData = u, vData = v;
				byte* rgbLine = rgbData;

				for (; yLine != yDataEndX; ++yLine, ++uData, ++vData, rgbLine += 3)
				{
					// Chroma is stored with 128 as zero and luma with 16 as black, and both
					// offsets are removed before scaling. Example: U = 128 gives cU = 0, so U adds
					// nothing to blue.
					int cU = *uData - 128, cV = *vData - 128;
					// vr, ug and vg are the red, green and blue chroma contributions that the
					// writer combines with the scaled luma.
					int vr = YUVToRGB.RVMultiplier * cV, ug = YUVToRGB.GVMultiplier * cV + YUVToRGB.GUMultiplier * cU, vg = YUVToRGB.BUMultiplier * cU;

					YUVToRGB.WriteBGRx1(rgbLine, (*yLine - 16) * YUVToRGB.YMultiplier, vr, ug, vg);
				}
			}
		}
		
		/// <summary>
		/// Works like YUV444P_to_BGR24 but writes 4-byte pixels through WriteBGRXx1.
		/// </summary>
		public static unsafe void YUV444P_to_BGRX32(byte* y, int ystride, byte* u, int ustride, byte* v, int vstride, byte* rgb, int rgbStride, int width, int height)
		{ 
			byte* yData = y;
			byte* rgbData = rgb;
			byte* yDataEnd = y + ystride * height;

			for (; yData != yDataEnd; yData += ystride, u += ustride, v += vstride, rgbData += rgbStride)
			{
				byte* yLine = yData;
				byte* yDataEndX = yLine + width;
				byte* uData = u, vData = v;
				byte* rgbLine = rgbData;

				for (; yLine != yDataEndX; ++yLine, ++uData, ++vData, rgbLine += 4)
				{
					int cU = *uData - 128, cV = *vData - 128;
					int vr = YUVToRGB.RVMultiplier * cV, ug = YUVToRGB.GVMultiplier * cV + YUVToRGB.GUMultiplier * cU, vg = YUVToRGB.BUMultiplier * cU;

					YUVToRGB.WriteBGRXx1(rgbLine, (*yLine - 16) * YUVToRGB.YMultiplier, vr, ug, vg);
				}
			}
		}
		
		/// <summary>
		/// A full-resolution conversion: each pixel yields one luma, one U and one V byte from its
		/// own color, with no averaging.
		/// </summary>
		public static unsafe void BGR24_to_YUV444P(byte* rgb, int rgbStride, byte* y, int ystride, byte* u, int ustride, byte* v, int vstride, int width, int height)
		{
			byte* rgbEnd = rgb + rgbStride * height;
			// This is the byte length of the visible pixels in a row; any bytes beyond it, up to
			// rgbStride, are not read.
			int widthBytes = 3 * width;

			for (; rgb != rgbEnd; rgb += rgbStride, y += ystride, u += ustride, v += vstride)
			{
				byte* rgbPtr = rgb;
				byte* rgbPtrEnd = rgbPtr + widthBytes;
				byte* yPtr = y, uPtr = u, vPtr = v;

				for (; rgbPtr != rgbPtrEnd; rgbPtr += 3, ++yPtr, ++uPtr, ++vPtr)
				{
					byte b = rgbPtr[0], g = rgbPtr[1], r = rgbPtr[2];

					yPtr[0] = RGBToYUV.GetY(r, g, b);
					uPtr[0] = RGBToYUV.GetU(r, g, b);
					vPtr[0] = RGBToYUV.GetV(r, g, b);
				}
			}
		}
		
		/// <summary>
		/// Works like BGR24_to_YUV444P with 4-byte pixels; the fourth byte of each pixel is
		/// skipped.
		/// </summary>
		public static unsafe void BGRX32_to_YUV444P(byte* rgb, int rgbStride, byte* y, int ystride, byte* u, int ustride, byte* v, int vstride, int width, int height)
		{
			byte* rgbEnd = rgb + rgbStride * height;
			int widthBytes = 4 * width;

			for (; rgb != rgbEnd; rgb += rgbStride, y += ystride, u += ustride, v += vstride)
			{
				byte* rgbPtr = rgb;
				byte* rgbPtrEnd = rgbPtr + widthBytes;
				byte* yPtr = y, uPtr = u, vPtr = v;

				for (; rgbPtr != rgbPtrEnd; rgbPtr += 4, ++yPtr, ++uPtr, ++vPtr)
				{
					byte b = rgbPtr[0], g = rgbPtr[1], r = rgbPtr[2];

					yPtr[0] = RGBToYUV.GetY(r, g, b);
					uPtr[0] = RGBToYUV.GetU(r, g, b);
					vPtr[0] = RGBToYUV.GetV(r, g, b);
				}
			}
		}
		
		/// <summary>
		/// Copies luma and fills both chroma planes with 128 at full width and height, since 4:4:4
		/// has no subsampling.
		/// </summary>
		public static unsafe void Y8_to_YUV444P(byte* src, int srcStride, byte* y, int ystride, byte* u, int ustride, byte* v, int vstride, int width, int height)
		{
			Y8_to_Y8(src, srcStride, y, ystride, width, height);

			PixelColorUtils.Fill(u, ustride, width, height, 128);
			PixelColorUtils.Fill(v, vstride, width, height, 128);
		}

		public static unsafe void Y16_to_YUV444P(byte* src, int srcStride, byte* y, int ystride, byte* u, int ustride, byte* v, int vstride, int width, int height)
		{
			Y16_to_Y8(src, srcStride, y, ystride, width, height);

			PixelColorUtils.Fill(u, ustride, width, height, 128);
			PixelColorUtils.Fill(v, vstride, width, height, 128);
		}

		/// <summary>
		/// Registers NV12 conversions in both directions with the packed and grayscale formats. An
		/// NV12 to NV12 conversion uses CopyNVPlanarImage, and conversions to Y8 and Y16 reuse the
		/// single-plane routines.
		/// </summary>
		private static unsafe void RegisterNV12Converters()
		{
			ImageDataFormat nv12 = ImageDataFormat.NV12;

			RegisterConverter(nv12, nv12, CopyNVPlanarImage);
			RegisterConverter(nv12, ImageDataFormat.Y8, Y8_to_Y8);
			RegisterConverter(nv12, ImageDataFormat.Y16, Y8_to_Y16);
			RegisterConverter(nv12, ImageDataFormat.BGR24, new UnsafePlanarToPackedConversionDelegate(NV12_to_BGR24));
			RegisterConverter(nv12, ImageDataFormat.BGRX32, new UnsafePlanarToPackedConversionDelegate(NV12_to_BGRX32));

			RegisterConverter(ImageDataFormat.Y8, nv12, new UnsafePackedToPlanarConversionDelegate(Y8_to_NV12));
			RegisterConverter(ImageDataFormat.Y16, nv12, new UnsafePackedToPlanarConversionDelegate(Y16_to_NV12));
			RegisterConverter(ImageDataFormat.BGR24, nv12, new UnsafePackedToPlanarConversionDelegate(BGR24_to_NV12));
			RegisterConverter(ImageDataFormat.BGRX32, nv12, new UnsafePackedToPlanarConversionDelegate(BGRX32_to_NV12));
		}

		/// <summary>
		/// NV12 holds a full luma plane and one plane of interleaved U,V byte pairs. Each pair
		/// colors a 2x2 block of pixels, so the chroma plane has half as many rows and half as many
		/// pairs per row as there are pixels. The third plane arguments are ignored.
		/// </summary>
		public static unsafe void NV12_to_BGR24(byte* y, int ystride, byte* uv, int uvstride, byte* _unused0, int _unused1, byte* rgb, int rgbStride, int width, int height)
		{
			byte* yData = y;
			byte* yNext = yData + ystride;
			byte* rgbData = rgb;
			byte* rgbNext = rgbData + rgbStride;

			// rmh and rmw are 1 when the height or width is odd. The main loops cover the even
			// part, and the tails handle the last row and the last column.
			int rmh = height % 2;
			int rmw = width % 2;

			// This end pointer is computed with the original stride, before the stride is doubled
			// below. Example: height 5 gives rmh = 1 and an end 4 rows down, so the row loop runs
			// twice.
			byte* yDataEnd = y + ystride * (height - rmh);

			// Doubling both strides lets each iteration jump two luma rows and two output rows
			// while uv moves down only one chroma row.
			ystride <<= 1;
			rgbStride <<= 1;

			// yNext and rgbNext always point one row below yData and rgbData; together they form
			// the row pair that shares a chroma row.
			for (; yData != yDataEnd; yData += ystride, yNext += ystride, uv += uvstride, rgbData += rgbStride, rgbNext += rgbStride)
			{
				byte* yLine = yData;
				byte* yLineNext = yNext;
				byte* yEnd = yLine + width - rmw;
				
				byte* uData = uv;
				byte* rgbLine = rgbData;
				byte* rgbLineNext = rgbNext;

				// Each step reads one U,V pair and writes a 2x2 block that shares the same chroma
				// terms: two pixels on the current row and two on the row below. The output
				// pointers move 6 bytes, which is two 3-byte pixels.
				for (; yLine != yEnd; yLine += 2, yLineNext += 2, uData += 2, rgbLine += 6, rgbLineNext += 6)
				{
					int u = *uData - 128, v = uData[1] - 128;

					int vr = YUVToRGB.RVMultiplier * v, ug = YUVToRGB.GVMultiplier * v + YUVToRGB.GUMultiplier * u, vg = YUVToRGB.BUMultiplier * u;
					int y0 = (*yLine - 16) * YUVToRGB.YMultiplier,
					    y1 = (yLine[1] - 16) * YUVToRGB.YMultiplier;

					YUVToRGB.WriteBGRx2(rgbLine, y0, y1, vr, ug, vg);

					y0 = (*yLineNext - 16) * YUVToRGB.YMultiplier;
					y1 = (yLineNext[1] - 16) * YUVToRGB.YMultiplier;

					YUVToRGB.WriteBGRx2(rgbLineNext, y0, y1, vr, ug, vg);
				}

				// Odd width: the last column has one luma value on each of the two rows, and both
				// use the next chroma pair, written one pixel per row.
				if (rmw > 0)
				{
					int u = *uData - 128, v = uData[1] - 128;

					int vr = YUVToRGB.RVMultiplier * v, ug = YUVToRGB.GVMultiplier * v + YUVToRGB.GUMultiplier * u, vg = YUVToRGB.BUMultiplier * u;
					int y0 = (*yLine - 16) * YUVToRGB.YMultiplier,
					    y1 = (*yLineNext - 16) * YUVToRGB.YMultiplier;
					
					YUVToRGB.WriteBGRx1(rgbLine, y0, vr, ug, vg);
					YUVToRGB.WriteBGRx1(rgbLineNext, y1, vr, ug, vg);
				}
			}

			// Odd height: after the loop, yData and rgbData point at the last row and uv at the
			// chroma row after the last one used, because they advanced by the doubled strides.
			// Example: height 5 leaves luma row 4 and chroma row 2.
			if (rmh > 0)
			{
				byte* yEnd = yData + width - rmw;
				byte* rgbLineEnd = rgbData;

				byte* uData = uv;

				// Only one luma row is left, so each chroma pair colors two pixels instead of
				// four.
				for (; yData != yEnd; yData += 2, uData += 2, rgbLineEnd += 6)
				{
					int u = *uData - 128, v = uData[1] - 128;

					int vr = YUVToRGB.RVMultiplier * v, ug = YUVToRGB.GVMultiplier * v + YUVToRGB.GUMultiplier * u, vg = YUVToRGB.BUMultiplier * u;
					int y0 = (*yData - 16) * YUVToRGB.YMultiplier, 
					    y1 = (yData[1] - 16) * YUVToRGB.YMultiplier;
					
					YUVToRGB.WriteBGRx2(rgbLineEnd, y0, y1, vr, ug, vg);
				}

				// This is the corner pixel when both the width and the height are odd; it alone
				// uses the final chroma pair.
				if (rmw > 0)
				{
					int u = *uData - 128, v = uData[1] - 128;

					int vr = YUVToRGB.RVMultiplier * v, ug = YUVToRGB.GVMultiplier * v + YUVToRGB.GUMultiplier * u, vg = YUVToRGB.BUMultiplier * u;
					int y0 = (*yData - 16) * YUVToRGB.YMultiplier;
					
					YUVToRGB.WriteBGRx1(rgbLineEnd, y0, vr, ug, vg);
				}
			}
		}
		
		/// <summary>
		/// Works like NV12_to_BGR24 but writes 4-byte pixels through the WriteBGRXx writers, so the
		/// output steps are 8 bytes per pixel pair.
		/// </summary>
		public static unsafe void NV12_to_BGRX32(byte* y, int ystride, byte* uv, int uvstride, byte* _unused0, int _unused1, byte* rgb, int rgbStride, int width, int height)
		{
			byte* yData = y;
			byte* yNext = yData + ystride;
			byte* rgbData = rgb;
			byte* rgbNext = rgbData + rgbStride;

			int rmh = height % 2;
			int rmw = width % 2;

			byte* yDataEnd = y + ystride * (height - rmh);

			ystride <<= 1;
			rgbStride <<= 1;

			for (; yData != yDataEnd; yData += ystride, yNext += ystride, uv += uvstride, rgbData += rgbStride, rgbNext += rgbStride)
			{
				byte* yLine = yData;
				byte* yLineNext = yNext;
				byte* yEnd = yLine + width - rmw;
				
				byte* uData = uv;
				byte* rgbLine = rgbData;
				byte* rgbLineNext = rgbNext;

				for (; yLine != yEnd; yLine += 2, yLineNext += 2, uData += 2, rgbLine += 8, rgbLineNext += 8)
				{
					int u = *uData - 128, v = uData[1] - 128;

					int vr = YUVToRGB.RVMultiplier * v, ug = YUVToRGB.GVMultiplier * v + YUVToRGB.GUMultiplier * u, vg = YUVToRGB.BUMultiplier * u;
					int y0 = (*yLine - 16) * YUVToRGB.YMultiplier,
					    y1 = (yLine[1] - 16) * YUVToRGB.YMultiplier;

					YUVToRGB.WriteBGRXx2(rgbLine, y0, y1, vr, ug, vg);

					y0 = (*yLineNext - 16) * YUVToRGB.YMultiplier;
					y1 = (yLineNext[1] - 16) * YUVToRGB.YMultiplier;

					YUVToRGB.WriteBGRXx2(rgbLineNext, y0, y1, vr, ug, vg);
				}

				if (rmw > 0)
				{
					int u = *uData - 128, v = uData[1] - 128;

					int vr = YUVToRGB.RVMultiplier * v, ug = YUVToRGB.GVMultiplier * v + YUVToRGB.GUMultiplier * u, vg = YUVToRGB.BUMultiplier * u;
					int y0 = (*yLine - 16) * YUVToRGB.YMultiplier,
					    y1 = (*yLineNext - 16) * YUVToRGB.YMultiplier;
					
					YUVToRGB.WriteBGRXx1(rgbLine, y0, vr, ug, vg);
					YUVToRGB.WriteBGRXx1(rgbLineNext, y1, vr, ug, vg);
				}
			}

			if (rmh > 0)
			{
				byte* yEnd = yData + width - rmw;
				byte* rgbLineEnd = rgbData;

				byte* uData = uv;

				for (; yData != yEnd; yData += 2, uData += 2, rgbLineEnd += 8)
				{
					int u = *uData - 128, v = uData[1] - 128;

					int vr = YUVToRGB.RVMultiplier * v, ug = YUVToRGB.GVMultiplier * v + YUVToRGB.GUMultiplier * u, vg = YUVToRGB.BUMultiplier * u;
					int y0 = (*yData - 16) * YUVToRGB.YMultiplier, 
					    y1 = (yData[1] - 16) * YUVToRGB.YMultiplier;
					
					YUVToRGB.WriteBGRXx2(rgbLineEnd, y0, y1, vr, ug, vg);
				}

				if (rmw > 0)
				{
					int u = *uData - 128, v = uData[1] - 128;

					int vr = YUVToRGB.RVMultiplier * v, ug = YUVToRGB.GVMultiplier * v + YUVToRGB.GUMultiplier * u, vg = YUVToRGB.BUMultiplier * u;
					int y0 = (*yData - 16) * YUVToRGB.YMultiplier;
					
					YUVToRGB.WriteBGRXx1(rgbLineEnd, y0, vr, ug, vg);
				}
			}
		}

		/// <summary>
		/// Encodes to NV12: one luma byte per pixel and one interleaved U,V pair per 2x2 block,
		/// taken from the averaged colors. The parameter named v is the interleaved chroma plane,
		/// and the last plane arguments are ignored.
		/// </summary>
		public static unsafe void BGR24_to_NV12(byte* rgb, int rgbStride, byte* y, int ystride, byte* v, int uvstride, byte* _unused0, int _unused1, int width, int height)
		{
			int rmh = height % 2;
			int rmw = width % 2;
			// The row-pair loop stops after the even number of rows, and widthBytes covers the
			// even number of pixels; the odd row and odd column are handled after the loops.
			byte* rgbEnd = rgb + rgbStride * (height - rmh);
			int widthBytes = 3 * (width - rmw);
			
			while (rgb != rgbEnd)
			{
				byte* rgbData = rgb;
				// This reads the row below the current one, which always exists inside the loop
				// because the loop covers only the even number of rows.
				byte* rgbDataNext = rgbData + rgbStride;
				byte* rgbPtrEnd = rgbData + widthBytes;

				byte* yPtr = y;
				byte* yPtrNext = yPtr + ystride;
				byte* vPtr = v;

				for (; rgbData != rgbPtrEnd; rgbData += 6, rgbDataNext += 6, yPtr += 2, yPtrNext += 2, vPtr += 2)
				{
					byte b0 = rgbData[0], g0 = rgbData[1], r0 = rgbData[2];
					byte b1 = rgbData[3], g1 = rgbData[4], r1 = rgbData[5];

					byte b2 = rgbDataNext[0], g2 = rgbDataNext[1], r2 = rgbDataNext[2];
					byte b3 = rgbDataNext[3], g3 = rgbDataNext[4], r3 = rgbDataNext[5];

					yPtr[0] = RGBToYUV.GetY(r0, g0, b0);
					yPtr[1] = RGBToYUV.GetY(r1, g1, b1);

					yPtrNext[0] = RGBToYUV.GetY(r2, g2, b2);
					yPtrNext[1] = RGBToYUV.GetY(r3, g3, b3);

					// The 2x2 average truncates: red values 10, 11, 12 and 13 sum to 46, and 46 /
					// 4 gives 11.
					int r = (r0 + r1 + r2 + r3) / 4;
					int g = (g0 + g1 + g2 + g3) / 4;
					int b = (b0 + b1 + b2 + b3) / 4;

					// U is stored before V in each pair, which is the order NV12_to_BGR24 reads.
					vPtr[0] = RGBToYUV.GetU(r, g, b);
					vPtr[1] = RGBToYUV.GetV(r, g, b);
				}

				// Odd width: the right column has only a vertical pair of pixels, and those two
				// are averaged for its chroma.
				if (rmw > 0)
				{
					byte b0 = rgbData[0], g0 = rgbData[1], r0 = rgbData[2];
					byte b1 = rgbDataNext[0], g1 = rgbDataNext[1], r1 = rgbDataNext[2];

					yPtr[0] = RGBToYUV.GetY(r0, g0, b0);
					yPtrNext[0] = RGBToYUV.GetY(r1, g1, b1);

					int r = (r0 + r1) / 2;
					int g = (g0 + g1) / 2;
					int b = (b0 + b1) / 2;
					
					vPtr[0] = RGBToYUV.GetU(r, g, b);
					vPtr[1] = RGBToYUV.GetV(r, g, b);
				}

				// Each iteration moves down two source rows and two luma rows, but only one chroma
				// row.
				rgb += rgbStride << 1;
				y += ystride << 1;
				v += uvstride;
			}

			// Odd height: the last source row has no row below it, so its chroma averages
			// horizontal pairs only.
			if (rmh > 0)
			{
				byte* rgbEndX = rgb + widthBytes;
				byte* yPtr = y;
				byte* vPtr = v;

				for (; rgb != rgbEndX; rgb += 6, yPtr += 2, vPtr += 2)
				{
					byte b0 = rgb[0], g0 = rgb[1], r0 = rgb[2];
					byte b1 = rgb[3], g1 = rgb[4], r1 = rgb[5];

					yPtr[0] = RGBToYUV.GetY(r0, g0, b0);
					yPtr[1] = RGBToYUV.GetY(r1, g1, b1);

					int r = (r0 + r1) / 2;
					int g = (g0 + g1) / 2;
					int b = (b0 + b1) / 2;

					vPtr[0] = RGBToYUV.GetU(r, g, b);
					vPtr[1] = RGBToYUV.GetV(r, g, b);
				}

				// The corner pixel, present when both the width and the height are odd, uses its
				// own color for chroma.
				if (rmw > 0)
				{
					byte b0 = rgb[0], g0 = rgb[1], r0 = rgb[2];

					yPtr[0] = RGBToYUV.GetY(r0, g0, b0);
					vPtr[0] = RGBToYUV.GetU(r0, g0, b0);
					vPtr[1] = RGBToYUV.GetV(r0, g0, b0);
				}
			}
		}
		
		/// <summary>
		/// Works like BGR24_to_NV12 with 4-byte source pixels; the fourth byte of each pixel is
		/// never read.
		/// </summary>
		public static unsafe void BGRX32_to_NV12(byte* rgb, int rgbStride, byte* y, int ystride, byte* v, int uvstride, byte* _unused0, int _unused1, int width, int height)
		{
			int rmh = height % 2;
			int rmw = width % 2;
			byte* rgbEnd = rgb + rgbStride * (height - rmh);
			int widthBytes = 4 * (width - rmw);
			
			while (rgb != rgbEnd)
			{
				byte* rgbData = rgb;
				byte* rgbDataNext = rgbData + rgbStride;
				byte* rgbPtrEnd = rgbData + widthBytes;

				byte* yPtr = y;
				byte* yPtrNext = yPtr + ystride;
				byte* vPtr = v;

				for (; rgbData != rgbPtrEnd; rgbData += 8, rgbDataNext += 8, yPtr += 2, yPtrNext += 2, vPtr += 2)
				{
					byte b0 = rgbData[0], g0 = rgbData[1], r0 = rgbData[2];
					byte b1 = rgbData[4], g1 = rgbData[5], r1 = rgbData[6];

					byte b2 = rgbDataNext[0], g2 = rgbDataNext[1], r2 = rgbDataNext[2];
					byte b3 = rgbDataNext[4], g3 = rgbDataNext[5], r3 = rgbDataNext[6];

					yPtr[0] = RGBToYUV.GetY(r0, g0, b0);
					yPtr[1] = RGBToYUV.GetY(r1, g1, b1);

					yPtrNext[0] = RGBToYUV.GetY(r2, g2, b2);
					yPtrNext[1] = RGBToYUV.GetY(r3, g3, b3);

					int r = (r0 + r1 + r2 + r3) / 4;
					int g = (g0 + g1 + g2 + g3) / 4;
					int b = (b0 + b1 + b2 + b3) / 4;

					vPtr[0] = RGBToYUV.GetU(r, g, b);
					vPtr[1] = RGBToYUV.GetV(r, g, b);
				}

				if (rmw > 0)
				{
					byte b0 = rgbData[0], g0 = rgbData[1], r0 = rgbData[2];
					byte b1 = rgbDataNext[0], g1 = rgbDataNext[1], r1 = rgbDataNext[2];

					yPtr[0] = RGBToYUV.GetY(r0, g0, b0);
					yPtrNext[0] = RGBToYUV.GetY(r1, g1, b1);

					int r = (r0 + r1) / 2;
					int g = (g0 + g1) / 2;
					int b = (b0 + b1) / 2;
					
					vPtr[0] = RGBToYUV.GetU(r, g, b);
					vPtr[1] = RGBToYUV.GetV(r, g, b);
				}

				rgb += rgbStride << 1;
				y += ystride << 1;
				v += uvstride;
			}

			if (rmh > 0)
			{
				byte* rgbEndX = rgb + widthBytes;
				byte* yPtr = y;
				byte* vPtr = v;

				for (; rgb != rgbEndX; rgb += 8, yPtr += 2, vPtr += 2)
				{
					byte b0 = rgb[0], g0 = rgb[1], r0 = rgb[2];
					byte b1 = rgb[4], g1 = rgb[5], r1 = rgb[6];

					yPtr[0] = RGBToYUV.GetY(r0, g0, b0);
					yPtr[1] = RGBToYUV.GetY(r1, g1, b1);

					int r = (r0 + r1) / 2;
					int g = (g0 + g1) / 2;
					int b = (b0 + b1) / 2;

					vPtr[0] = RGBToYUV.GetU(r, g, b);
					vPtr[1] = RGBToYUV.GetV(r, g, b);
				}

				if (rmw > 0)
				{
					byte b0 = rgb[0], g0 = rgb[1], r0 = rgb[2];

					yPtr[0] = RGBToYUV.GetY(r0, g0, b0);
					vPtr[0] = RGBToYUV.GetU(r0, g0, b0);
					vPtr[1] = RGBToYUV.GetV(r0, g0, b0);
				}
			}
		}
		
		/// <summary>
		/// Copies luma and fills the chroma plane with 128. The reduced width is doubled because
		/// each chroma sample takes two bytes, U and V. The height is reduced too, because NV12
		/// also halves the number of chroma rows.
		/// </summary>
		public static unsafe void Y8_to_NV12(byte* src, int srcStride, byte* y, int ystride, byte* v, int uvstride, byte* _unused0, int _unused1, int width, int height)
		{
			Y8_to_Y8(src, srcStride, y, ystride, width, height);

			width = PixelColorUtils.Reduce(width, 2);
			height = PixelColorUtils.Reduce(height, 2);

			PixelColorUtils.Fill(v, uvstride, (width << 1), height, 128);
		}

		/// <summary>
		/// Works like Y8_to_NV12, except that the 16-bit source samples go through Y16_to_Y8 first.
		/// </summary>
		public static unsafe void Y16_to_NV12(byte* src, int srcStride, byte* y, int ystride, byte* v, int uvstride, byte* _unused0, int _unused1, int width, int height)
		{
			Y16_to_Y8(src, srcStride, y, ystride, width, height);

			width = PixelColorUtils.Reduce(width, 2);
			height = PixelColorUtils.Reduce(height, 2);

			PixelColorUtils.Fill(v, uvstride, (width << 1), height, 128);
		}

		/// <summary>
		/// Registers NV21 conversions the same way as NV12, with CopyNVPlanarImage for an NV21 to
		/// NV21 conversion.
		/// </summary>
		private static unsafe void RegisterNV21Converters()
		{
			ImageDataFormat nv21 = ImageDataFormat.NV21;

			RegisterConverter(nv21, nv21, CopyNVPlanarImage);
			RegisterConverter(nv21, ImageDataFormat.Y8, Y8_to_Y8);
			RegisterConverter(nv21, ImageDataFormat.Y16, Y8_to_Y16);
			RegisterConverter(nv21, ImageDataFormat.BGR24, new UnsafePlanarToPackedConversionDelegate(NV21_to_BGR24));
			RegisterConverter(nv21, ImageDataFormat.BGRX32, new UnsafePlanarToPackedConversionDelegate(NV21_to_BGRX32));

			RegisterConverter(ImageDataFormat.Y8, nv21, new UnsafePackedToPlanarConversionDelegate(Y8_to_NV21));
			RegisterConverter(ImageDataFormat.Y16, nv21, new UnsafePackedToPlanarConversionDelegate(Y16_to_NV21));
			RegisterConverter(ImageDataFormat.BGR24, nv21, new UnsafePackedToPlanarConversionDelegate(BGR24_to_NV21));
			RegisterConverter(ImageDataFormat.BGRX32, nv21, new UnsafePackedToPlanarConversionDelegate(BGRX32_to_NV21));
		}

		/// <summary>
		/// Uses the same layout as NV12, except that each chroma pair is stored V first, then U.
		/// The row-pair loop and the odd-row and odd-column tails follow NV12_to_BGR24.
		/// </summary>
		public static unsafe void NV21_to_BGR24(byte* y, int ystride, byte* uv, int uvstride, byte* _unused0, int _unused1, byte* rgb, int rgbStride, int width, int height)
		{
			byte* yData = y;
			byte* yNext = yData + ystride;
			byte* rgbData = rgb;
			byte* rgbNext = rgbData + rgbStride;

			int rmh = height % 2;
			int rmw = width % 2;

			byte* yDataEnd = y + ystride * (height - rmh);

			ystride <<= 1;
			rgbStride <<= 1;

			for (; yData != yDataEnd; yData += ystride, yNext += ystride, uv += uvstride, rgbData += rgbStride, rgbNext += rgbStride)
			{
				byte* yLine = yData;
				byte* yLineNext = yNext;
				byte* yEnd = yLine + width - rmw;
				
				byte* uData = uv;
				byte* rgbLine = rgbData;
				byte* rgbLineNext = rgbNext;

				for (; yLine != yEnd; yLine += 2, yLineNext += 2, uData += 2, rgbLine += 6, rgbLineNext += 6)
				{
					int v = *uData - 128, u = uData[1] - 128;

					// In NV21 the first byte of each pair is V and the second is U; vr is the red
					// term from V and vg the blue term from U.
					int vr = YUVToRGB.RVMultiplier * v, ug = YUVToRGB.GVMultiplier * v + YUVToRGB.GUMultiplier * u, vg = YUVToRGB.BUMultiplier * u;
					int y0 = (*yLine - 16) * YUVToRGB.YMultiplier,
					    y1 = (yLine[1] - 16) * YUVToRGB.YMultiplier;

					YUVToRGB.WriteBGRx2(rgbLine, y0, y1, vr, ug, vg);

					y0 = (*yLineNext - 16) * YUVToRGB.YMultiplier;
					y1 = (yLineNext[1] - 16) * YUVToRGB.YMultiplier;

					YUVToRGB.WriteBGRx2(rgbLineNext, y0, y1, vr, ug, vg);
				}

				if (rmw > 0)
				{
					int v = *uData - 128, u = uData[1] - 128;

					int vr = YUVToRGB.RVMultiplier * v, ug = YUVToRGB.GVMultiplier * v + YUVToRGB.GUMultiplier * u, vg = YUVToRGB.BUMultiplier * u;
					int y0 = (*yLine - 16) * YUVToRGB.YMultiplier,
					    y1 = (*yLineNext - 16) * YUVToRGB.YMultiplier;
					
					YUVToRGB.WriteBGRx1(rgbLine, y0, vr, ug, vg);
					YUVToRGB.WriteBGRx1(rgbLineNext, y1, vr, ug, vg);
				}
			}

			// Odd height: the last row is handled as in NV12_to_BGR24, and the chroma bytes are
			// still read V first.
			if (rmh > 0)
			{
				byte* yEnd = yData + width - rmw;
				byte* rgbLineEnd = rgbData;

				byte* uData = uv;

				for (; yData != yEnd; yData += 2, uData += 2, rgbLineEnd += 6)
				{
					int v = *uData - 128, u = uData[1] - 128;

					int vr = YUVToRGB.RVMultiplier * v, ug = YUVToRGB.GVMultiplier * v + YUVToRGB.GUMultiplier * u, vg = YUVToRGB.BUMultiplier * u;
					int y0 = (*yData - 16) * YUVToRGB.YMultiplier, 
					    y1 = (yData[1] - 16) * YUVToRGB.YMultiplier;
					
					YUVToRGB.WriteBGRx2(rgbLineEnd, y0, y1, vr, ug, vg);
				}

				if (rmw > 0)
				{
					int v = *uData - 128, u = uData[1] - 128;

					int vr = YUVToRGB.RVMultiplier * v, ug = YUVToRGB.GVMultiplier * v + YUVToRGB.GUMultiplier * u, vg = YUVToRGB.BUMultiplier * u;
					int y0 = (*yData - 16) * YUVToRGB.YMultiplier;
					
					YUVToRGB.WriteBGRx1(rgbLineEnd, y0, vr, ug, vg);
				}
			}
		}
	}
}
