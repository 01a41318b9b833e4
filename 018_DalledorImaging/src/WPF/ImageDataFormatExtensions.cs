/*
 * Converts between WPF PixelFormats and ImageDataFormat in both directions. Reading loses detail:
 * Bgr32, Bgra32 and Pbgra32 all become RGB32, and Indexed8 becomes Y8 with no palette kept, so the
 * original WPF format cannot be recovered from the result.
 */
namespace Dalledor.Imaging.WPF
{
	using System;
	using System.Windows.Media;

	public static class ImageDataFormatExtensions
	{
		public static ImageDataFormat ToImageDataFormat(this PixelFormat pixelFormat)
		{
			// The checks run in order and the first match wins; other formats, including Gray16,
			// throw NotSupportedException even though ToWPFPixelFormat can produce Gray16.
			if (pixelFormat == PixelFormats.Bgr24) return ImageDataFormat.RGB24;
			if (pixelFormat == PixelFormats.Bgr32) return ImageDataFormat.RGB32;
			if (pixelFormat == PixelFormats.Bgra32) return ImageDataFormat.RGB32;
			if (pixelFormat == PixelFormats.Pbgra32) return ImageDataFormat.RGB32;
			if (pixelFormat == PixelFormats.Bgr555) return ImageDataFormat.RGB555;
			if (pixelFormat == PixelFormats.Bgr565) return ImageDataFormat.RGB565;
			if (pixelFormat == PixelFormats.Gray8) return ImageDataFormat.Y8;
			if (pixelFormat == PixelFormats.Indexed8) return ImageDataFormat.Y8;
			if (pixelFormat == PixelFormats.BlackWhite) return ImageDataFormat.Binary;
			throw new NotSupportedException();
		}

		public static PixelFormat ToWPFPixelFormat(this ImageDataFormat format)
		{
			Verify.Argument.IsNotNull(format, "format");

			// Matches on the exact Name string; unlisted names throw NotSupportedException.
			switch (format.Name)
			{
				case "Binary":
					return PixelFormats.BlackWhite;
				case "Y8":
					return PixelFormats.Gray8;
				case "Y16":
					return PixelFormats.Gray16;
				case "BGR24":
					return PixelFormats.Bgr24;
				case "BGR32":
					return PixelFormats.Bgr32;
				case "BGR555":
					return PixelFormats.Bgr555;
				case "BGR565":
					return PixelFormats.Bgr565;
				default:
					throw new NotSupportedException();
			}
		}
	}
}
