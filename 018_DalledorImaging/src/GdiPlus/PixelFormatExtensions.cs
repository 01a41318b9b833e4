/*
 * Maps GDI+ pixel formats to the library's image data formats and supplies grayscale palettes for
 * indexed bitmaps. Each palette is built once, on first use, by a Lazy field. It comes from a 1×1
 * bitmap of the matching format whose entries are overwritten with evenly spaced gray levels. The
 * same instance is then returned on every later call.
 */
namespace Dalledor.Imaging.GdiPlus
{
	public static class PixelFormatExtensions
	{
		/// <summary>
		/// A Lazy with default settings runs its factory only once, even when first accessed from
		/// several threads at the same time.
		/// </summary>
		private static readonly System.Lazy<System.Drawing.Imaging.ColorPalette> _palette8bpp = new System.Lazy<System.Drawing.Imaging.ColorPalette>(CreatePaletteFor8bpp);
		private static readonly System.Lazy<System.Drawing.Imaging.ColorPalette> _palette4bpp = new System.Lazy<System.Drawing.Imaging.ColorPalette>(CreatePaletteFor4bpp);
		private static readonly System.Lazy<System.Drawing.Imaging.ColorPalette> _palette1bpp = new System.Lazy<System.Drawing.Imaging.ColorPalette>(CreatePaletteFor1bpp);

		public static ImageDataFormat ToImageDataFormat(this System.Drawing.Imaging.PixelFormat pixelFormat)
		{
			switch (pixelFormat)
			{
				// Formats with related layouts collapse to one value: ARGB1555 is treated as
				// RGB555, and all three 32bpp formats become RGB32.
				case System.Drawing.Imaging.PixelFormat.Format16bppRgb555:
				case System.Drawing.Imaging.PixelFormat.Format16bppArgb1555:
					return ImageDataFormat.RGB555;
				case System.Drawing.Imaging.PixelFormat.Format16bppRgb565:
					return ImageDataFormat.RGB565;
				case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
					return ImageDataFormat.RGB24;
				case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
				case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
				case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
					return ImageDataFormat.RGB32;
				case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
					return ImageDataFormat.Binary;
				// 8bpp indexed maps to Y8, which treats the indices as gray levels; the readers
				// handle this format through its palette before calling here.
				case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
					return ImageDataFormat.Y8;
				default:
					throw new System.NotSupportedException();
			}
		}

		public static System.Drawing.Imaging.ColorPalette GetDefaultPalette(this System.Drawing.Imaging.PixelFormat pixelFormat)
		{
			switch (pixelFormat)
			{
				case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
					return _palette1bpp.Value;
				case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
					return _palette4bpp.Value;
				case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
					return _palette8bpp.Value;
				// Formats other than the three indexed ones get null.
				default:
					return null;
			}
		}

		private static System.Drawing.Imaging.ColorPalette CreatePalette(System.Drawing.Imaging.PixelFormat pixelFormat)
		{
			// The palette is read from a throwaway bitmap because ColorPalette has no public
			// constructor.
			using (var bitmap = new System.Drawing.Bitmap(1, 1, pixelFormat))
				return bitmap.Palette;
		}

		private static System.Drawing.Imaging.ColorPalette CreatePaletteFor1bpp()
		{
			System.Drawing.Imaging.ColorPalette palette = CreatePalette(System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
			System.Drawing.Color[] entries = palette.Entries;
			for (int i = 0; i < entries.Length; ++i)
			{
				// Index 0 becomes black (0) and index 1 becomes 0xFF, which is white.
				int j = 0xFF * i;
				entries[i] = System.Drawing.Color.FromArgb(0xFF, j, j, j);
			}
			return palette;
		}

		private static System.Drawing.Imaging.ColorPalette CreatePaletteFor4bpp()
		{
			System.Drawing.Imaging.ColorPalette palette = CreatePalette(System.Drawing.Imaging.PixelFormat.Format4bppIndexed);
			System.Drawing.Color[] entries = palette.Entries;
			for (int i = 0; i < entries.Length; ++i)
			{
				// Sixteen levels spread over 0 to 255: index 1 gives 255/15 = 17, and index 15
				// gives 255.
				int j = (0xFF * i) / 15;
				entries[i] = System.Drawing.Color.FromArgb(0xFF, j, j, j);
			}
			return palette;
		}

		private static System.Drawing.Imaging.ColorPalette CreatePaletteFor8bpp()
		{
			System.Drawing.Imaging.ColorPalette palette = CreatePalette(System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
			System.Drawing.Color[] entries = palette.Entries;
			for (int i = 0; i < entries.Length; ++i)
			{
				int j = i;
				entries[i] = System.Drawing.Color.FromArgb(0xFF, j, j, j);
			}
			return palette;
		}
	}
}
