/*
 * Saves a Matrix as an 8-bit indexed BMP: one byte per pixel, a fixed palette from ImagingUtility,
 * and padded rows written from last to first. Both header sizes assume a 1024-byte palette
 * directly after the info header, and one padding count drives the headers and the pixel rows
 * alike.
 */
using System.IO;
using System.Runtime.InteropServices;
using Dalledor.Properties;

namespace Dalledor.Imaging
{
	public sealed class MatrixBmpWriter : BmpFormatWriter<Matrix>
	{
		#region Static

		[NotNull]
		public static MatrixBmpWriter Instance { get; } = new MatrixBmpWriter();

		#endregion

		public MatrixBmpWriter()
		{
		}

		/// <summary>
		/// Padding depends only on the width at 8 bits per pixel.
		/// </summary>
		protected override int GetAlignBytesCount(Matrix matrix) => matrix.Width.GetAlignBytesCount(8);

		protected override BmpFormatBase.BITMAPFILEHEADER CreateFileHeader(Matrix matrix, int alignBytes)
		{
			// The 1024 bytes are 256 four-byte palette entries, so bfOffBits points just past the
			// palette. WritePalette must write exactly that many bytes.
			int headersSize = Marshal.SizeOf(typeof(BmpFormatBase.BITMAPFILEHEADER)) + Marshal.SizeOf(typeof(BmpFormatBase.BITMAPINFOHEADER)) + 1024;
			// The size counts padded rows: width 5 with 3 padding bytes and height 2 gives
			// headersSize + 16.
			return new BmpFormatBase.BITMAPFILEHEADER
			{
				bfType = BmpFormatBase.BITMAPFILEHEADER.BMP_MAGIC_COOKIE,
				bfSize = headersSize + (matrix.Width + alignBytes) * matrix.Height,
				bfOffBits = headersSize
			};
		}

		protected override BmpFormatBase.BITMAPINFOHEADER CreateInfoHeader(Matrix matrix, int alignBytes)
		{
			// Under the BMP format, biClrUsed 0 at 8 bits means a full 256-colour table, and a
			// positive biHeight means bottom-up rows, which matches WriteImageData.
			return new BmpFormatBase.BITMAPINFOHEADER
			{
				biSize = (uint)Marshal.SizeOf(typeof(BmpFormatBase.BITMAPINFOHEADER)),
				biWidth = matrix.Width,
				biHeight = matrix.Height,
				biPlanes = 1,
				biBitCount = 8,
				biCompression = BmpFormatBase.DibCompression.RGB,
				biSizeImage = (uint)((matrix.Width + alignBytes) * matrix.Height),
				biXPelsPerMeter = PixelsPerMeter,
				biYPelsPerMeter = PixelsPerMeter,
				biClrUsed = 0,
				biClrImportant = 0
			};
		}

		protected override void WritePalette(Matrix matrix, Stream stream)
		{
			byte[] palette = ImagingUtility.GetDefaultHalftonePalette();
			stream.Write(palette, 0, palette.Length);
		}

		protected override void WriteImageData(Matrix matrix, Stream stream, int alignBytes)
		{
			// An empty matrix writes no pixel bytes.
			if (!matrix.IsEmpty)
			{
				byte[] matrixData = matrix.Data;
				int matrixWidth = matrix.Width;
				// Offset of the last row; for height 3 and width 4, rows are written from offsets
				// 8, 4 and 0, each followed by its padding.
				int matrixDataDataEndIndex = (matrix.Height - 1) * matrixWidth;

				for (int offsetIndex = matrixDataDataEndIndex; offsetIndex >= 0; offsetIndex -= matrixWidth)
				{
					stream.Write(matrixData, offsetIndex, matrixWidth);
					WriteAlignBytes(stream, alignBytes);
				}
			}
		}
	}
}
