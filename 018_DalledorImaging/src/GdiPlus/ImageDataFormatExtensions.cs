/*
 * Maps an ImageDataFormat to a GDI+ PixelFormat by its Name string. The switch compares names
 * exactly, so only these seven spellings map, and any other name throws NotSupportedException.
 */
namespace Dalledor.Imaging.GdiPlus
{
	using System;
	using System.Drawing.Imaging;

	public static class ImageDataFormatExtensions
	{
		public static PixelFormat ToGDIPixelFormat(this ImageDataFormat format)
		{
			Verify.Argument.IsNotNull(format, "format");

			switch (format.Name)
			{
				case "Binary":
					return PixelFormat.Format1bppIndexed;
				case "Y8":
					return PixelFormat.Format8bppIndexed;
				case "Y16":
					return PixelFormat.Format16bppGrayScale;
				case "BGR24":
					return PixelFormat.Format24bppRgb;
				case "BGR32":
					return PixelFormat.Format32bppRgb;
				case "BGR555":
					return PixelFormat.Format16bppRgb555;
				case "BGR565":
					return PixelFormat.Format16bppRgb565;
				default:
					throw new NotSupportedException();
			}
		}
	}
}
