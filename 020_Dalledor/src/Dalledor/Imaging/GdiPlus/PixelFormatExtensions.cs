using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;

namespace Dalledor.Imaging.GdiPlus
{
	/// <summary>
	/// <see cref="PixelFormat"/> extensions for GDI+.
	/// </summary>
	public static class PixelFormatExtensions
	{
		/// <summary>
		/// Lazy with thread safety, so each palette is built once and shared; callers must not
		/// change the entries.
		/// </summary>
		private static readonly Lazy<ColorPalette> _palette8bpp = new Lazy<ColorPalette>(CreatePaletteFor8bpp, true);    // 8bpp indexed, 256 colors
		private static readonly Lazy<ColorPalette> _palette4bpp = new Lazy<ColorPalette>(CreatePaletteFor4bpp, true);    // 4bpp indexed, 16 colors
		private static readonly Lazy<ColorPalette> _palette1bpp = new Lazy<ColorPalette>(CreatePaletteFor1bpp, true);    // 1bpp indexed, 2 colors

		/// <summary> 
		/// Converts <see cref="PixelFormat"/> to <see cref="ImageDataFormat"/>. 
		/// </summary> 
		/// <param name="pixelFormat"><see cref="PixelFormat"/> to be converted.</param> 
		/// <returns><see cref="ImageDataFormat"/> value corresponding to specified pixel format.</returns> 
		/// <exception cref="NotSupportedException">Cannot convert <paramref name="pixelFormat"/> to <see cref="ImageDataFormat"/>.</exception> 
		public static ImageDataFormat ToImageDataFormat(this PixelFormat pixelFormat)
		{
			switch (pixelFormat)
			{
				case PixelFormat.Format8bppIndexed:
					return ImageDataFormat.Y8;

				case PixelFormat.Format32bppRgb:
				// Alpha is dropped: ARGB and premultiplied ARGB are read as BGRX32.
				case PixelFormat.Format32bppPArgb:
				case PixelFormat.Format32bppArgb:
					return ImageDataFormat.BGRX32;

				case PixelFormat.Format24bppRgb:
					return ImageDataFormat.BGR24;

				case PixelFormat.Format16bppRgb555:
				case PixelFormat.Format16bppArgb1555:
					return ImageDataFormat.BGR555;

				case PixelFormat.Format16bppRgb565:
					return ImageDataFormat.BGR565;

				case PixelFormat.Format1bppIndexed:
					return ImageDataFormat.Binary;
			}

			throw new NotSupportedException($"Unsupported pixel format: {pixelFormat}");
		}

		/// <summary>
		/// Gets palette for predefined pixel formats.
		/// </summary>
		/// <param name="pixelFormat">Pixel format of the image to get palette for.</param>
		/// <returns>Predefined color palette or <see langword="null"/>.</returns>
		public static ColorPalette GetDefaultPalette(this PixelFormat pixelFormat)
		{
			switch (pixelFormat)
			{
				case PixelFormat.Format8bppIndexed:
					return _palette8bpp.Value;

				case PixelFormat.Format4bppIndexed:
					return _palette4bpp.Value;

				case PixelFormat.Format1bppIndexed:
					return _palette1bpp.Value;
			}

			return null;
		}

		private static ColorPalette CreatePalette(PixelFormat pixelFormat)
		{
			// A ColorPalette has no public constructor, so a 1x1 bitmap supplies one of the right
			// size; the Palette getter returns a copy that outlives the bitmap.
			using (var bitmap = new Bitmap(1, 1, pixelFormat))
			{
				return bitmap.Palette;
			}
		}

		private static ColorPalette CreatePaletteFor1bpp()
		{
			var palette = CreatePalette(PixelFormat.Format1bppIndexed);
			var entries = palette.Entries;

			for (var i = 0; i < entries.Length; i++)
			{
				// Index 0 is black and index 1 white.
				var color = (i == 0 ? 0 : 255);

				entries[i] = Color.FromArgb(color, color, color);
			}

			return palette;
		}

		private static ColorPalette CreatePaletteFor4bpp()
		{
			var palette = CreatePalette(PixelFormat.Format4bppIndexed);
			var entries = palette.Entries;

			for (var i = 0; i < entries.Length; i++)
			{
				// Spreads 16 entries evenly over 0 to 255: i=1 gives 17, i=15 gives 255.
				var color = (255 * i) / 15;

				entries[i] = Color.FromArgb(color, color, color);
			}

			return palette;
		}

		private static ColorPalette CreatePaletteFor8bpp()
		{
			var palette = CreatePalette(PixelFormat.Format8bppIndexed);
			var entries = palette.Entries;

			for (var i = 0; i < entries.Length; i++)
			{
				// Identity grey ramp, so index i reads as intensity i.
				entries[i] = Color.FromArgb(i, i, i);
			}

			return palette;
		}
	}
}
