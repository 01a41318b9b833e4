using System.Collections.Generic;
using System.Drawing;
using Dalledor.OpenGL;
using Xunit;

namespace Recar2.Tests.DalledorOpenGL
{
	// Job: measuring text of a sprite font (widgets size their OpenGL labels by it). Width is the
	// widest line; the first line counts its tallest glyph, every later line the font height; a
	// "\n\r" pair is one break, glyphs the font lacks are skipped.
	public class SpriteFontMeasureTests
	{
		static FontGlyph Glyph(int width, int height) =>
			new FontGlyph(width, height, default(TextureQuad));

		[Fact]
		public void LinesAddFontHeightAfterTheFirstLinesTallestGlyph()
		{
			var glyphs = new Dictionary<char, FontGlyph> { ['a'] = Glyph(5, 14), ['b'] = Glyph(7, 12) };
			var font = new SpriteFont(0, 16, glyphs);

			Assert.Equal(new Size(12, 46), font.MeasureString("ab\nb\n\rax", Rectangle.Empty));
			Assert.Equal(Size.Empty, font.MeasureString("", Rectangle.Empty));
		}
	}
}
