/*
 * Converts pixel formats between the library's ImageDataFormat and the GDI+ and WPF pixel formats,
 * in both directions. Formats without a mapping throw NotSupportedException.
 */
namespace Dalledor.Imaging {

	using System;
	using System.Windows.Media;
	using GdiPixelFormat = System.Drawing.Imaging.PixelFormat;

	public static class ImageDataFormatGDIPlusExtensions {
		/// <summary>
		/// Mapping here loses detail. The three 32bpp variants, with or without alpha, all become
		/// RGB32; both 16bpp 555 forms become RGB555; and 8bpp indexed becomes Y8 without looking
		/// at its palette.
		/// </summary>
		public static ImageDataFormat ToImageDataFormat(this GdiPixelFormat pixelFormat) {
			switch (pixelFormat) {
			case GdiPixelFormat.Format8bppIndexed:
				return ImageDataFormat.Y8;
			case GdiPixelFormat.Format32bppRgb:
			case GdiPixelFormat.Format32bppPArgb:
			case GdiPixelFormat.Format32bppArgb:
				return ImageDataFormat.RGB32;
			case GdiPixelFormat.Format24bppRgb:
				return ImageDataFormat.RGB24;
			case GdiPixelFormat.Format16bppRgb555:
			case GdiPixelFormat.Format16bppArgb1555:
				return ImageDataFormat.RGB555;
			case GdiPixelFormat.Format16bppRgb565:
				return ImageDataFormat.RGB565;
			case GdiPixelFormat.Format1bppIndexed:
				return ImageDataFormat.Binary;
			}
			throw new NotSupportedException();
		}

		/// <summary>
		/// Matches on the format's Name string, so a format whose Name isn't one of the listed
		/// strings throws even if it is otherwise valid.
		/// </summary>
		public static GdiPixelFormat ToGDIPixelFormat(this ImageDataFormat format) {
			Verify.Argument.IsNotNull(format, "format");
			switch (format.Name) {
			case "Binary":
				return GdiPixelFormat.Format1bppIndexed;
			case "Y8":
				return GdiPixelFormat.Format8bppIndexed;
			case "Y16":
				return GdiPixelFormat.Format16bppGrayScale;
			case "BGR24":
				return GdiPixelFormat.Format24bppRgb;
			case "BGR32":
				return GdiPixelFormat.Format32bppRgb;
			case "BGR555":
				return GdiPixelFormat.Format16bppRgb555;
			case "BGR565":
				return GdiPixelFormat.Format16bppRgb565;
			}
			throw new NotSupportedException();
		}
	}

	public static class ImageDataFormatWPFExtensions {
		/// <summary>
		/// The formats are compared with == in an if chain rather than a switch. Gray8 and Indexed8
		/// both map to Y8, and Bgr32, Bgra32 and Pbgra32 all map to RGB32.
		/// </summary>
		public static ImageDataFormat ToImageDataFormat(this PixelFormat pixelFormat) {
			if (pixelFormat == PixelFormats.Bgr24) {
				return ImageDataFormat.RGB24;
			}
			if (pixelFormat == PixelFormats.Bgr32) {
				return ImageDataFormat.RGB32;
			}
			if (pixelFormat == PixelFormats.Bgra32) {
				return ImageDataFormat.RGB32;
			}
			if (pixelFormat == PixelFormats.Pbgra32) {
				return ImageDataFormat.RGB32;
			}
			if (pixelFormat == PixelFormats.Bgr555) {
				return ImageDataFormat.RGB555;
			}
			if (pixelFormat == PixelFormats.Bgr565) {
				return ImageDataFormat.RGB565;
			}
			if (pixelFormat ==  PixelFormats.Gray8) {
				return ImageDataFormat.Y8;
			}
			if (pixelFormat == PixelFormats.Indexed8) {
				return ImageDataFormat.Y8;
			}
			if (pixelFormat == PixelFormats.BlackWhite) {
				return ImageDataFormat.Binary;
			}
			throw new NotSupportedException();
		}

		/// <summary>
		/// Uses the same Name strings as the GDI+ conversion, so the two reverse conversions accept
		/// the same set of formats.
		/// </summary>
		public static PixelFormat ToWPFPixelFormat(this ImageDataFormat format) {
			Verify.Argument.IsNotNull(format, "format");
			switch (format.Name) {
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
			}
			throw new NotSupportedException();
		}
	}

}
