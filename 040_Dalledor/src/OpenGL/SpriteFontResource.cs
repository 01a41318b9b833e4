/*
 * Builds a sprite font from a GDI+ font in two passes over one character list: one measures each
 * glyph and lays the glyphs out in rows of a fixed-width atlas, the other draws them into a bitmap
 * and records each glyph's texture quad. The bitmap is recoded and uploaded as one texture owned
 * by the SpriteFont, which Free disposes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.InteropServices;

namespace Dalledor.OpenGL
{
	/// <summary>
	/// A <see cref="SpriteFont"/> made from a GDI+ font: the glyphs of the Latin-1 and Cyrillic
	/// characters are drawn into one texture.
	/// </summary>
	public class SpriteFontResource : Resource<SpriteFont>
	{
		/// <summary>
		/// Every atlas row is this many pixels wide, and texture x coordinates are divided by it.
		/// </summary>
		const int AtlasWidth = 512;

		public SpriteFontResource(Font font)
		{
			Verify.Argument.IsNotNull(font, nameof(font));

			Font = font;
		}

		public Font Font { get; }

		static IEnumerable<char> GetCharacters()
		{
			for (var c = ' '; c <= '~'; c++) yield return c;
			for (var c = '\u00A0'; c <= '\u00FF'; c++) yield return c;
			for (var c = '\u0400'; c <= '\u045F'; c++) yield return c;
			yield return '\u2116';
		}

		protected override SpriteFont Allocate()
		{
			var height = Font.Height;
			var sizes = new List<KeyValuePair<char, Size>>();
			int x = 0, y = 0;
			// Measured and drawn with one format, which keeps trailing spaces, so ' ' has a width.
			var format = (StringFormat)StringFormat.GenericTypographic.Clone();
			format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
			using (format)
			{
			using (var measure = new Bitmap(1, 1))
			using (var graphics = Graphics.FromImage(measure))
			{
				foreach (var c in GetCharacters())
				{
					var width = (int)System.Math.Ceiling(graphics.MeasureString(c.ToString(), Font, PointF.Empty, format).Width);
					// Every glyph takes the font's full line height, and its width is at least 1,
					// so a glyph that measures empty still takes a column.
					var size = new Size(System.Math.Max(width, 1), height);
					// Wraps when the glyph would cross the right edge; the draw pass repeats this
					// rule exactly, so both passes give the same positions.
					if (x + size.Width > AtlasWidth)
					{
						x = 0;
						y += height;
					}

					sizes.Add(new KeyValuePair<char, Size>(c, size));
					x += size.Width;
				}
			}

			var atlasHeight = 1;
			// Grows to the smallest power of two that covers the last row: with y = 48 and height
			// 16, 64 rows are needed and the loop stops at 64.
			while (atlasHeight < y + height)
			{
				atlasHeight <<= 1;
			}

			var glyphs = new Dictionary<char, FontGlyph>(sizes.Count);
			using (var atlas = new Bitmap(AtlasWidth, atlasHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
			{
				using (var graphics = Graphics.FromImage(atlas))
				using (var brush = new SolidBrush(Color.White))
				{
					// Untouched pixels keep zero coverage, which Upload turns into a fully kept
					// background.
					graphics.Clear(Color.Transparent);
					graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
					x = 0;
					y = 0;
					foreach (var entry in sizes)
					{
						var size = entry.Value;
						if (x + size.Width > AtlasWidth)
						{
							x = 0;
							y += height;
						}

						graphics.DrawString(entry.Key.ToString(), Font, brush, x, y, format);
						glyphs[entry.Key] = new FontGlyph(size.Width, size.Height, new TextureQuad(
							TexCoordAt(x, y, atlasHeight),
							TexCoordAt(x + size.Width, y, atlasHeight),
							TexCoordAt(x + size.Width, y + size.Height, atlasHeight),
							TexCoordAt(x, y + size.Height, atlasHeight)));
						x += size.Width;
					}
				}

				return new SpriteFont(Upload(atlas), height, glyphs);
			}
			}
		}

		static TexCoord TexCoordAt(int x, int y, int atlasHeight)
		{
			// Normalises pixel positions to 0..1: x = 256 gives 0.5, and y = 32 in a 64-high atlas
			// gives 0.5.
			return new TexCoord(x / (float)AtlasWidth, y / (float)atlasHeight);
		}

		/// <summary>
		/// Uploads the white-on-transparent atlas so that SpriteFont.DrawString's blending,
		/// (One, SrcAlpha), lays text over what is drawn: colour premultiplied by coverage, alpha the
		/// share of the background kept.
		/// </summary>
		static uint Upload(Bitmap atlas)
		{
			var rect = new Rectangle(Point.Empty, atlas.Size);
			var data = atlas.LockBits(rect, ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			try
			{
				var pixels = new byte[data.Stride * data.Height];
				Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
				// Format32bppArgb lies in memory as B, G, R, A, so i + 3 is alpha; coverage 255
				// becomes colour 255 with alpha 0, and coverage 0 becomes colour 0 with alpha 255.
				for (var i = 0; i < pixels.Length; i += 4)
				{
					var coverage = pixels[i + 3];
					pixels[i] = pixels[i + 1] = pixels[i + 2] = coverage;
					pixels[i + 3] = (byte)(255 - coverage);
				}

				var texture = Gl.GenTexture();
				if (texture == 0)
				{
					throw new KhronosException(0, "glGenTextures() failed.");
				}

				var handle = GCHandle.Alloc(pixels, GCHandleType.Pinned);
				try
				{
					Gl.BindTexture(TextureTarget.Texture2d, texture);
					Gl.TexParameter(TextureTarget.Texture2d, TextureParameterName.TextureMinFilter, Gl.NEAREST);
					Gl.TexParameter(TextureTarget.Texture2d, TextureParameterName.TextureMagFilter, Gl.NEAREST);
					// Rows of 4-byte pixels are multiples of 4 bytes, so alignment 4 reads them
					// without padding.
					Gl.PixelStore(PixelStoreParameter.UnpackAlignment, 4);
					Gl.TexImage2D(TextureTarget.Texture2d, 0, InternalFormat.Rgba8, data.Width, data.Height, 0,
						PixelFormat.Bgra, PixelType.UnsignedByte, handle.AddrOfPinnedObject());
					Gl.BindTexture(TextureTarget.Texture2d, 0);
				}
				finally
				{
					handle.Free();
				}

				return texture;
			}
			finally
			{
				atlas.UnlockBits(data);
			}
		}

		protected override void Free(SpriteFont resource)
		{
			resource.Dispose();
		}
	}
}
