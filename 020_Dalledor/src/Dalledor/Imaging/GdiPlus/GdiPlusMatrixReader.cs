using System;
using System.Drawing;
using System.Drawing.Imaging;
using Dalledor.GdiPlus;
using Dalledor.Primitives;
using Dalledor.Verify;

namespace Dalledor.Imaging.GdiPlus
{
	/// <summary>
	/// Represents image matrix reader using GDI+.
	/// </summary>
	public class GdiPlusMatrixReader
		: IImageMatrixReader<IImageMatrix, Bitmap>
		, IImageMatrixReader<IImageMatrix, string>
		, IImageMatrixReader<IImageMatrix, System.IO.Stream>
	{
		/// <summary>
		/// Gets Singleton instance of GdiPlusMatrixReader.
		/// </summary>
		public static GdiPlusMatrixReader Instance { get; } = new GdiPlusMatrixReader();

		/// <summary>
		/// Converts Palette to array of Color24.
		/// </summary>
		/// <param name="palette">Image palette</param>
		/// <returns>Converted to Color24 image palette</returns>
		protected static Color24[] ConvertPalette(ColorPalette palette)
		{
			Argument.IsNotNull(palette, "palette");

			var sourcePalette = palette.Entries;
			var result = new Color24[sourcePalette.Length];

			for (var i = 0; i < sourcePalette.Length; i++)
				result[i] = new Color24(sourcePalette[i].R, sourcePalette[i].G, sourcePalette[i].B);

			return result;
		}

		/// <summary>
		/// Represents actual behavior details of the reader.
		/// </summary>
		/// <param name="matrix">Destination image matrix</param>
		/// <param name="bitmap">Source bitmap.</param>
		/// <param name="rect">Bitmap source rectangle.</param>
		/// <remarks>
		/// The method is called after all arguments are checked for validity.
		/// <para>Current method implementation does not raise exceptions at all, however it can be overriden and modified as required.</para>
		/// </remarks>
		protected virtual void LoadCore(IImageMatrix matrix, Bitmap bitmap, System.Drawing.Rectangle rect)
		{
			// The bitmap is locked in its own pixel format, so the converters below read the raw
			// layout of the source with no GDI+ conversion; the rectangle must lie inside the
			// bitmap or LockBits throws before the try block is entered.
			var bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadOnly, bitmap.PixelFormat);

			try
			{
				// Indexed 8-bit data is mapped through the bitmap's palette, since the stored
				// bytes are indices rather than intensities; only the three matrix types below
				// take this path.
				if (bitmapData.PixelFormat == PixelFormat.Format8bppIndexed)
				{
					// The order of these type tests matters if one matrix type derives from
					// another, because the first match wins.
					if (matrix is Matrix y8)
					{
						ColorSpaceConverter.Y8IndexedToMatrix(bitmapData.Scan0, bitmapData.Width, bitmapData.Height, bitmapData.Stride, y8, ConvertPalette(bitmap.Palette));
						return;
					}

					if (matrix is MatrixY16 y16)
					{
						ColorSpaceConverter.Y8IndexedToMatrix(bitmapData.Scan0, bitmapData.Width, bitmapData.Height, bitmapData.Stride, y16, ConvertPalette(bitmap.Palette));
						return;
					}

					if (matrix is Dalledor.Imaging.ColorMatrix y16colored)
					{
						ColorSpaceConverter.Y8IndexedToMatrix(bitmapData.Scan0, bitmapData.Width, bitmapData.Height, bitmapData.Stride, y16colored, ConvertPalette(bitmap.Palette));
						return;
					}
				}

				// A matching indexed 8-bit bitmap has already returned above, so this branch
				// covers every other source format for this matrix type.
				if (matrix is CompressedMatrix bm1)
				{
					using (var image = bitmapData.AsImageData())
						ColorSpaceConverter.Convert(image, bm1);

					return;
				}

				// Throws NotSupportedException for pixel formats that ToImageDataFormat does not
				// list, for example 48- or 64-bit formats; the bits stay locked until the finally
				// block.
				var sourceFormat = bitmapData.PixelFormat.ToImageDataFormat();
				var targetFormat = matrix.DataFormat;

				var converter = ColorSpaceConverter.GetConverter<IPackedToPackedColorConverter>(sourceFormat, targetFormat);
				// Width and height come from the locked data, so with a sub-rectangle only that
				// region is written into the matrix.
				converter.ConvertToMatrix(bitmapData.Scan0, bitmapData.Stride, bitmapData.Width, bitmapData.Height, matrix);
			}
			finally
			{
				// Runs on every path, including the early returns, so the bitmap is never left
				// locked.
				bitmap.UnlockBits(bitmapData);
			}
		}

		/// <summary>
		/// Loads image matrix from a <see cref="Bitmap"/>.
		/// </summary>
		/// <param name="matrix">Destination image matrix.</param>
		/// <param name="bitmap">Image's source: the <see cref="Bitmap"/> to load image from.</param>
		/// <exception cref="ArgumentNullException"><paramref name="matrix"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="bitmap"/> is <see langword="null"/>.</exception>
		/// <exception cref="InvalidCastException"><paramref name="matrix"/> is not an acceptable image matrix.</exception>
		public void Load(IImageMatrix matrix, Bitmap bitmap)
		{
			Argument.IsNotNull(matrix, "matrix");
			Argument.IsNotNull(bitmap, "bitmap");

			// GetBounds comes from the extension namespace; the whole bitmap is loaded.
			LoadCore(matrix, bitmap, bitmap.GetBounds());
		}

		/// <summary>
		/// Loads image matrix from a <see cref="Bitmap"/>, overloaded.
		/// </summary>
		/// <param name="matrix">Destination image matrix.</param>
		/// <param name="bitmap">Image's source: the <see cref="Bitmap"/> to load image from.</param>
		/// <param name="rect">Image's source: rectangle inside bitmap to load image from.</param>
		/// <exception cref="ArgumentNullException"><paramref name="matrix"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="bitmap"/> is <see langword="null"/>.</exception>
		/// <exception cref="InvalidCastException"><paramref name="matrix"/> is not an acceptable image matrix.</exception>
		public void Load(IImageMatrix matrix, Bitmap bitmap, System.Drawing.Rectangle rect)
		{
			Argument.IsNotNull(matrix, "matrix");
			Argument.IsNotNull(bitmap, "bitmap");

			// The rectangle is passed on unchecked; LockBits rejects one that extends past the
			// bitmap.
			LoadCore(matrix, bitmap, rect);
		}

		/// <summary>
		/// Loads image matrix from a <see cref="Bitmap"/>, overloaded.
		/// </summary>
		/// <param name="matrix">Destination image matrix.</param>
		/// <param name="bitmap">Image's source: the <see cref="Bitmap"/> to load image from.</param>
		/// <param name="rect">Bitmap source rectangle.</param>
		/// <exception cref="ArgumentNullException"><paramref name="matrix"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="bitmap"/> is <see langword="null"/>.</exception>
		/// <exception cref="InvalidCastException"><paramref name="matrix"/> is not an acceptable image matrix.</exception>
		public void Load(IImageMatrix matrix, Bitmap bitmap, Primitives.Rectangle rect)
		{
			Argument.IsNotNull(matrix, "matrix");
			Argument.IsNotNull(bitmap, "bitmap");

			LoadCore(matrix, bitmap, rect.ToGDI());
		}

		/// <summary>
		/// Loads image matrix from a file, overloaded.
		/// </summary>
		/// <param name="matrix">Destination image matrix</param>
		/// <param name="fileName">Full path and name of the image file.</param>
		/// <exception cref="ArgumentNullException"><paramref name="matrix"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentException"><paramref name="fileName"/> is <see langword="null"/> or empty string.</exception>
		/// <exception cref="InvalidCastException"><paramref name="matrix"/> is not an acceptable image matrix.</exception>
		public void Load(IImageMatrix matrix, string fileName)
		{
			Argument.IsNotNull(matrix, "matrix");
			Argument.IsNeitherNullNorWhitespace(fileName, "fileName");

			// The Bitmap is disposed after loading, which releases the file lock GDI+ holds on the
			// source file.
			using (var bitmap = new Bitmap(fileName))
				LoadCore(matrix, bitmap, bitmap.GetBounds());
		}

		/// <summary>
		/// Loads image matrix from a file, overloaded.
		/// </summary>
		/// <param name="matrix">Destination image matrix</param>
		/// <param name="fileName">Full path and name of the image file.</param>
		/// <param name="rect">Image source rectangle to load image from.</param>
		/// <exception cref="ArgumentNullException"><paramref name="matrix"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentException"><paramref name="fileName"/> is <see langword="null"/> or empty string.</exception>
		/// <exception cref="InvalidCastException"><paramref name="matrix"/> is not an acceptable image matrix.</exception>
		public void Load(IImageMatrix matrix, string fileName, System.Drawing.Rectangle rect)
		{
			Argument.IsNotNull(matrix, "matrix");
			Argument.IsNeitherNullNorWhitespace(fileName, "fileName");

			using (var bitmap = new Bitmap(fileName))
				LoadCore(matrix, bitmap, rect);
		}

		/// <summary>
		/// Loads image matrix from a file, overloaded.
		/// </summary>
		/// <param name="matrix">Destination image matrix</param>
		/// <param name="fileName">Full path and name of the image file.</param>
		/// <param name="rect">Image source rectangle to load image from.</param>
		/// <exception cref="ArgumentNullException"><paramref name="matrix"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentException"><paramref name="fileName"/> is <see langword="null"/> or empty string.</exception>
		/// <exception cref="InvalidCastException"><paramref name="matrix"/> is not an acceptable image matrix.</exception>
		public void Load(IImageMatrix matrix, string fileName, Primitives.Rectangle rect)
		{
			Argument.IsNotNull(matrix, "matrix");
			Argument.IsNeitherNullNorWhitespace(fileName, "fileName");

			using (var bitmap = new Bitmap(fileName))
				LoadCore(matrix, bitmap, rect.ToGDI());
		}

		/// <summary>
		/// Loads image matrix from a stream.
		/// </summary>
		/// <param name="matrix">Destination image matrix</param>
		/// <param name="stream">Stream with the image data to load image from.</param>
		/// <exception cref="ArgumentNullException"><paramref name="matrix"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="stream"/> is <see langword="null"/>.</exception>
		/// <exception cref="InvalidCastException"><paramref name="matrix"/> is not an acceptable image matrix.</exception>
		public void Load(IImageMatrix matrix, System.IO.Stream stream)
		{
			Argument.IsNotNull(matrix, "matrix");
			Argument.IsNotNull(stream, "stream");

			// The stream must stay open and positioned at the image data; GDI+ reads it while the
			// Bitmap is being built.
			using (var bitmap = new Bitmap(stream))
				LoadCore(matrix, bitmap, bitmap.GetBounds());
		}

		/// <summary>
		/// Loads image matrix from a stream, overloaded.
		/// </summary>
		/// <param name="matrix">Destination image matrix</param>
		/// <param name="stream">Stream with the image data to load image from.</param>
		/// <param name="rect">Source rectangle to be loaded.</param>
		/// <exception cref="ArgumentNullException"><paramref name="matrix"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="stream"/> is <see langword="null"/>.</exception>
		/// <exception cref="InvalidCastException"><paramref name="matrix"/> is not an acceptable image matrix.</exception>
		public void Load(IImageMatrix matrix, System.IO.Stream stream, System.Drawing.Rectangle rect)
		{
			Argument.IsNotNull(matrix, "matrix");
			Argument.IsNotNull(stream, "stream");

			using (var bitmap = new Bitmap(stream))
				LoadCore(matrix, bitmap, rect);
		}

		/// <summary>
		/// Loads image matrix from a stream, overloaded.
		/// </summary>
		/// <param name="matrix">Destination image matrix</param>
		/// <param name="stream">Stream with the image data to load image from.</param>
		/// <param name="rect">Source rectangle to be loaded.</param>
		/// <exception cref="ArgumentNullException"><paramref name="matrix"/> is <see langword="null"/>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="stream"/> is <see langword="null"/>.</exception>
		/// <exception cref="InvalidCastException"><paramref name="matrix"/> is not an acceptable image matrix.</exception>
		public void Load(IImageMatrix matrix, System.IO.Stream stream, Primitives.Rectangle rect)
		{
			Argument.IsNotNull(matrix, "matrix");
			Argument.IsNotNull(stream, "stream");

			using (var bitmap = new Bitmap(stream))
				LoadCore(matrix, bitmap, rect.ToGDI());
		}
	} // GdiPlusMatrixReader
} // Dalledor.Imaging.GdiPlus
