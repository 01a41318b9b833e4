/*
 * Connects image matrices to GDI+ bitmaps. TryCreateBitmap picks a bitmap pixel format from the
 * matrix's data format, creates a bitmap of the requested size and lets FillBitmap copy the pixels
 * through a color converter. Save builds on TryCreateBitmap to encode through GDI+. FillBitmap
 * returns false instead of throwing when the bitmap has the wrong size or format, or when an error
 * occurs during conversion.
 */
using Dalledor.GdiPlus;

namespace Dalledor.Imaging.GdiPlus
{
	public static class ImageMatrixExtensions
	{
		public static ImageData LockData(this IImageMatrix imageMatrix, System.Drawing.Rectangle rect)
		{
			Verify.Argument.IsNotNull(imageMatrix, nameof(imageMatrix));
			return imageMatrix.LockData(rect.ToPrimitive());
		}

		/// <summary>
		/// Accepts a rectangle only if it lies fully inside the matrix and has a non-negative size;
		/// for a 100×50 matrix, (90, 0, 20, 10) fails because its right edge of 110 exceeds 100.
		/// </summary>
		private static bool ValidateRectangle(IImageMatrix imageMatrix, System.Drawing.Rectangle rect)
		{
			if (rect.X < 0) return false;
			if (rect.Y < 0) return false;
			if (rect.Right > imageMatrix.Width) return false;
			if (rect.Bottom > imageMatrix.Height) return false;
			if (rect.Width < 0) return false;
			if (rect.Height < 0) return false;
			return true;
		}

		private static System.Drawing.Imaging.PixelFormat GetBitmapFormat(IImageMatrix imageMatrix)
		{
			ImageDataFormat dataFormat = imageMatrix.DataFormat;
			// Planar and compressed data are rendered into a 24bpp RGB bitmap; packed formats map
			// to their GDI+ equivalent.
			switch (dataFormat.FormatType)
			{
				case ImageDataFormatType.Planar:
				case ImageDataFormatType.Compressed:
					return System.Drawing.Imaging.PixelFormat.Format24bppRgb;
			}
			return dataFormat.ToGDIPixelFormat();
		}

		private static System.Drawing.Bitmap CreateBitmapCore(IImageMatrix imageMatrix, int width, int height)
		{
			System.Drawing.Imaging.PixelFormat pixelFormat = GetBitmapFormat(imageMatrix);
			var bitmap = new System.Drawing.Bitmap(width, height, pixelFormat);
			// Indexed bitmaps get the shared grayscale palette, so each index maps to an evenly
			// spaced gray level.
			if ((pixelFormat & System.Drawing.Imaging.PixelFormat.Indexed) == System.Drawing.Imaging.PixelFormat.Indexed)
				bitmap.Palette = pixelFormat.GetDefaultPalette();
			return bitmap;
		}

		private static bool ValidateBitmap(IImageMatrix imageMatrix, System.Drawing.Bitmap bmp, int width, int height)
		{
			// A null bitmap also fails here, because bmp?.Width is then null and so differs from
			// width.
			if (bmp?.Width != width || bmp.Height != height)
				return false;

			System.Drawing.Imaging.PixelFormat pixelFormat = GetBitmapFormat(imageMatrix);
			if (bmp.PixelFormat != pixelFormat)
				return false;

			return true;
		}

		public static System.Drawing.Bitmap TryCreateBitmap(this IImageMatrix imageMatrix)
		{
			return imageMatrix.TryCreateBitmap(new System.Drawing.Rectangle(0, 0, imageMatrix.Width, imageMatrix.Height));
		}

		public static System.Drawing.Bitmap TryCreateBitmap(this IImageMatrix imageMatrix, System.Drawing.Rectangle rect)
		{
			Verify.Argument.IsNotNull(imageMatrix, nameof(imageMatrix));
			Verify.Argument.IsInRange(ValidateRectangle(imageMatrix, rect), nameof(rect));

			if (imageMatrix.IsEmpty)
				return null;

			System.Drawing.Bitmap bitmap = CreateBitmapCore(imageMatrix, rect.Width, rect.Height);
			// When the fill fails, the new bitmap is disposed, so callers get either a fully
			// written bitmap or null.
			if (!FillBitmap(imageMatrix, bitmap, rect))
			{
				bitmap.Dispose();
				return null;
			}
			return bitmap;
		}

		public static bool FillBitmap(this IImageMatrix imageMatrix, System.Drawing.Bitmap bitmap, System.Drawing.Rectangle rect)
		{
			Verify.Argument.IsNotNull(imageMatrix, nameof(imageMatrix));
			if (!ValidateBitmap(imageMatrix, bitmap, rect.Width, rect.Height))
				return false;

			Verify.Argument.IsInRange(ValidateRectangle(imageMatrix, rect), nameof(rect), "Invalid source rectangle");
			// A zero-width or zero-height area needs no copy and counts as success without locking
			// the bitmap.
			if (rect.Width == 0 || rect.Height == 0)
				return true;

			try
			{
				using (var bitmapData = bitmap.Lock(new System.Drawing.Rectangle(0, 0, rect.Width, rect.Height), System.Drawing.Imaging.ImageLockMode.WriteOnly))
				{
					IColorConverter converter = ColorSpaceConverter.GetConverter(imageMatrix.DataFormat, bitmapData.Format);
					// The rectangle is already known to be inside the matrix, so matching width
					// and height means its origin is zero and the whole matrix is copied; any
					// other region is passed as bounds.
					if (rect.Width == imageMatrix.Width && rect.Height == imageMatrix.Height)
					{
						converter.ConvertFromMatrix(imageMatrix, bitmapData);
						return true;
					}

					var bounds = new Dalledor.Primitives.Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
					converter.ConvertFromMatrix(imageMatrix, bounds, bitmapData);
				}
			}
			catch
			{
				// Any exception from locking, finding a converter or converting becomes false.
				return false;
			}
			return true;
		}

		public static bool FillBitmap(this IImageMatrix imageMatrix, System.Drawing.Bitmap bitmap)
		{
			return imageMatrix.FillBitmap(bitmap, new System.Drawing.Rectangle(0, 0, imageMatrix.Width, imageMatrix.Height));
		}

		public static void Save(this IImageMatrix matrix, System.IO.Stream stream, System.Drawing.Imaging.ImageFormat imageFormat)
		{
			Verify.Argument.IsNotNull(matrix, nameof(matrix));
			Verify.Argument.IsNotNull(stream, nameof(stream));

			System.Drawing.Bitmap bitmap = matrix.TryCreateBitmap();
			if (bitmap == null)
				throw new System.NotSupportedException();

			try
			{
				bitmap.Save(stream, imageFormat);
			}
			finally
			{
				bitmap.Dispose();
			}
		}

		public static void Save(this IImageMatrix matrix, string fileName, System.Drawing.Imaging.ImageFormat imageFormat)
		{
			Verify.Argument.IsNotNull(matrix, nameof(matrix));
			Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));

			using (var stream = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
				matrix.Save(stream, imageFormat);
		}
	}
}
