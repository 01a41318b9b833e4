using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Dalledor.GdiPlus;
using Dalledor.Verify;

namespace Dalledor.Imaging.GdiPlus
{
	/// <summary>
	/// Extension class for <see cref="IImageMatrix"/> inteface.
	/// </summary>
	public static class ImageMatrixExtensions
	{
		/// <summary>
		/// Same as <see cref="IImageMatrix.LockData(Dalledor.Primitives.Rectangle)"/>, overloaded.
		/// </summary>
		public static ImageData LockData(this IImageMatrix imageMatrix, Rectangle rect)
		{
			Argument.IsNotNull(imageMatrix, nameof(imageMatrix));

			return imageMatrix.LockData(rect.ToPrimitive());
		}

		/// <summary>
		/// Right and Bottom are X+Width and Y+Height; for example X=10, Width=20 gives Right=30,
		/// which must not exceed the matrix width.
		/// </summary>
		private static Boolean ValidateRectangle(IImageMatrix imageMatrix, Rectangle rect)
		{
			if (rect.X < 0) return false;
			if (rect.Y < 0) return false;

			if (rect.Right > imageMatrix.Width) return false;
			if (rect.Bottom > imageMatrix.Height) return false;

			if (rect.Width < 0) return false;
			if (rect.Height < 0) return false;

			return true;
		}

		private static PixelFormat GetBitmapFormat(IImageMatrix imageMatrix)
		{
			var dataFormat = imageMatrix.DataFormat;
			PixelFormat result;

			// YCbCr and YUV have no GDI+ counterpart and are drawn as 24-bit RGB, leaving the
			// converter to do the colour transform.
			switch (dataFormat.FormatType)
			{
				case ImageDataFormatType.YCbCr:
				case ImageDataFormatType.YUV:
					result = PixelFormat.Format24bppRgb;
					break;

				default:
					result = dataFormat.ToGDIPixelFormat();
					break;
			}

			return result;
		}

		private static Bitmap CreateBitmapCore(IImageMatrix imageMatrix, int width, int height)
		{
			var format = GetBitmapFormat(imageMatrix);
			var result = new Bitmap(width, height, format);

			// A new indexed bitmap needs a palette set explicitly; the grey palette makes index
			// values read as intensities.
			if ((format & PixelFormat.Indexed) == PixelFormat.Indexed)
			{
				result.Palette = format.GetDefaultPalette() ?? throw new InvalidOperationException($"Unable to get default palette for {format}.");
			}

			return result;
		}

		private static Boolean ValidateBitmap(IImageMatrix imageMatrix, Bitmap bmp, Int32 width, Int32 height)
		{
			if (bmp == null) return false;

			// The bitmap must match the rectangle size, not the matrix size, when only part of the
			// matrix is copied.
			if (bmp.Width != width || bmp.Height != height) return false;

			if (bmp.PixelFormat != GetBitmapFormat(imageMatrix)) return false;

			return true;
		}

		/// <summary>
		/// Tries to create <see cref="Bitmap"/> of the whole image. 
		/// </summary> 
		/// <param name="imageMatrix">Image matrix to create a <see cref="Bitmap"/> of.</param> 
		/// <returns>A <see cref="Bitmap"/> that represents the image if succeeded, <see langword="null"/> otherwise.</returns> 
		public static Bitmap TryCreateBitmap(this IImageMatrix imageMatrix)
		{
			return TryCreateBitmap(imageMatrix, new Rectangle(0, 0, imageMatrix.Width, imageMatrix.Height));
		}

		/// <summary>
		/// Tries to create <see cref="Bitmap"/> of the specified part of image.
		/// </summary>
		/// <param name="imageMatrix">Image matrix to create a <see cref="Bitmap"/> of.</param>
		/// <param name="rect">Rectangle within image to create <see cref="Bitmap"/> from.</param>
		/// <returns>A <see cref="Bitmap"/> that represents the portion of the image if succeeded, <see langword="null"/> otherwise.</returns>
		/// <exception cref="ImageException">Cannot create <see cref="Bitmap"/> of given image matrix.</exception> 
		public static Bitmap TryCreateBitmap(this IImageMatrix imageMatrix, Rectangle rect)
		{
			Argument.IsNotNull(imageMatrix, nameof(imageMatrix));
			Argument.IsInRange(ValidateRectangle(imageMatrix, rect), nameof(rect));

			// An empty matrix yields null rather than a zero-sized bitmap, which GDI+ cannot
			// create.
			if (imageMatrix.IsEmpty)
				return null;

			var result = CreateBitmapCore(imageMatrix, rect.Width, rect.Height);

			if (!FillBitmap(imageMatrix, result, rect))
			{
				result.Dispose();
				return null;
			}

			return result;
		}

		/// <summary>
		/// Fills target <see cref="Bitmap"/> with image data. 
		/// </summary> 
		/// <param name="imageMatrix">Image matrix take bitmap content from.</param> 
		/// <param name="bitmap">Target <see cref="Bitmap"/> to get image data. Must have the same size as <paramref name="imageMatrix"/>. </param> 
		/// <returns><see langword="true"/> if bitmap created successfully, <see langword="false"/> otherwise.</returns> 
		public static Boolean FillBitmap(this IImageMatrix imageMatrix, Bitmap bitmap, Rectangle rect)
		{
			Argument.IsNotNull(imageMatrix, nameof(imageMatrix));

			// source and dest format validate
			if (!ValidateBitmap(imageMatrix, bitmap, rect.Width, rect.Height)) return false;

			// source rectangle validate
			Argument.IsInRange(ValidateRectangle(imageMatrix, rect), nameof(rect), "Invalid source rectangle");

			// boundary conditions
			if (rect.Width <= 0 || rect.Height <= 0)
			{
				// A zero-area rectangle has nothing to copy and counts as success.
				return true;
			}

			// write data
			try
			{
				using (var data = bitmap.Lock(new Rectangle(0, 0, rect.Width, rect.Height), ImageLockMode.WriteOnly))
				{
					var converter = ColorSpaceConverter.GetConverter(imageMatrix.DataFormat, data.Format);

					// The whole-matrix path skips sub-rectangle addressing.
					if (rect.Width == imageMatrix.Width && rect.Height == imageMatrix.Height)
						converter.ConvertFromMatrix(imageMatrix, data);
					else
					{
						var r = new Primitives.Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
						converter.ConvertFromMatrix(imageMatrix, r, data);
					}
				}
			}
			catch
			{
				// Any conversion failure is reported as false rather than thrown.
				return false;
			}

			return true;
		}

		/// <summary> 
		/// Fills target <see cref="Bitmap"/> with image data. 
		/// </summary> 
		/// <param name="imageMatrix">Image matrix take bitmap content from.</param> 
		/// <param name="bitmap">Target <see cref="Bitmap"/> to get image data. Must have the same size as <paramref name="imageMatrix"/>. </param> 
		/// <returns><see langword="true"/> if bitmap created successfully, <see langword="false"/> otherwise.</returns> 
		public static Boolean FillBitmap(this IImageMatrix imageMatrix, Bitmap bitmap)
		{
			return FillBitmap(imageMatrix, bitmap, new Rectangle(0, 0, imageMatrix.Width, imageMatrix.Height));
		}

		/// <summary> 
		/// Saves image data to specified stream. 
		/// </summary> 
		/// <param name="matrix">Image matrix take bitmap content from.</param> 
		/// <param name="stream"><see cref="Stream"/> to write.</param> 
		/// <param name="imageFormat">Format used to write <paramref name="stream"/>.</param> 
		/// <exception cref="System.ArgumentNullException"><paramref name="matrix"/> is <see langword="null"/>.</exception>
		/// <exception cref="System.ArgumentNullException"><paramref name="stream"/> is <see langword="null"/>.</exception>
		public static void Save(this IImageMatrix matrix, Stream stream, ImageFormat imageFormat)
		{
			Argument.IsNotNull(matrix, nameof(matrix));
			Argument.IsNotNull(stream, nameof(stream));

			using (var bitmap = matrix.TryCreateBitmap())
			{
				if (bitmap == null)
					throw new NotSupportedException();

				bitmap.Save(stream, imageFormat);
			}
		}

		/// <summary> 
		/// Saves image data to specified stream. 
		/// </summary> 
		/// <param name="matrix">Image matrix take bitmap content from.</param> 
		/// <param name="fileName">The name of the file to save image to.</param> 
		/// <param name="imageFormat">Format used to write <paramref name="fileName"/>.</param> 
		/// <exception cref="System.ArgumentNullException"><paramref name="matrix"/> is <see langword="null"/>.</exception>
		/// <exception cref="System.ArgumentNullException"><paramref name="fileName"/> is <see langword="null"/>.</exception>
		public static void Save(this IImageMatrix matrix, String fileName, ImageFormat imageFormat)
		{
			Argument.IsNotNull(matrix, nameof(matrix));
			Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));

			// Unlike the writer class, this opens the file write-only and without sharing.
			using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
			{
				Save(matrix, stream, imageFormat);
			}
		}
	}
}
