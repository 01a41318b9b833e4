using System;
using System.Drawing.Imaging;
using Dalledor.Verify;

namespace Dalledor.Imaging.GdiPlus
{
	/// <summary>
	/// <see cref="ImageDataFormat"/> extensions for GDI+.
	/// </summary>
	public static class ImageDataFormatExtensions
	{
		/// <summary> 
		/// Converts <see cref="ImageDataFormat "/> structure to <see cref="System.Drawing.Imaging.PixelFormat"/> value. 
		/// </summary> 
		/// <param name="format">Image <see cref="ImageDataFormat"/> value to convert.</param> 
		/// <returns><see cref="System.Drawing.Imaging.PixelFormat"/> value corresponding to specified format.</returns> 
		/// <exception cref="System.ArgumentNullException"><paramref name="format"/> is null.</exception> 
		/// <exception cref="NotSupportedException">Cannot convert <paramref name="format"/> to <see cref="System.Drawing.Imaging.PixelFormat"/> value.</exception> 
		public static PixelFormat ToGDIPixelFormat(this ImageDataFormat format)
		{
			// Only the formats listed below map; any other, YCbCr and YUV included, throws.
			Argument.IsNotNull(format, nameof(format));

			if (format == ImageDataFormat.Binary)
				return PixelFormat.Format1bppIndexed;
			// Y8 becomes 8bpp indexed, so a caller must also set a grey palette on the bitmap.
			if (format == ImageDataFormat.Y8)
				return PixelFormat.Format8bppIndexed;
			if (format == ImageDataFormat.Y16)
				return PixelFormat.Format16bppGrayScale;
			if (format == ImageDataFormat.BGR24)
				return PixelFormat.Format24bppRgb;
			if (format == ImageDataFormat.BGRX32)
				return PixelFormat.Format32bppRgb;
			if (format == ImageDataFormat.BGR555)
				return PixelFormat.Format16bppRgb555;
			if (format == ImageDataFormat.BGR565)
				return PixelFormat.Format16bppRgb565;

			throw new NotSupportedException("Unsupported format: " + format.Name);
		}
	}
}
