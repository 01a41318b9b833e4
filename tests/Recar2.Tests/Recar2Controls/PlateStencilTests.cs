using System.Drawing;
using System.Linq;
using Recar2.Controls;
using Xunit;

namespace Recar2.Tests.Recar2Controls
{
	public class PlateStencilTests
	{
		// One stencil of each chosen country, by the identifiers RusStencils and ByStencils register.
		private static readonly string[] ChosenStencilIds = { "RU_N01_a000aa00", "BY_N01_0000aa0" };

		[Fact]
		public void PlateIsCheckedAgainstTheChosenCountriesStencils()
		{
			var stencils = ChosenStencilIds.Select(StencilManager.ResolveStencilById).ToArray();
			Assert.All(stencils, Assert.NotNull);

			// A Russian plate: letter, three digits, two letters, region.
			Assert.Equal(new[] { true, false }, stencils.Select(s => s.Validate("A123BC77")));
			// One digit short of the Russian layout, and not a Belarusian one either.
			Assert.DoesNotContain(stencils, s => s.Validate("A12BC77"));
		}

		[Fact]
		public void PlateNumberIsDrawnAsItsPlate()
		{
			// As 004's CoreExtensions.GetSampleImage draws a stencil's sample into a bitmap.
			using (var empty = Draw(null))
			using (var drawn = Draw("A123BC77"))
			{
				// The plate itself covers the bitmap; the number adds dark glyphs on it.
				Assert.NotEqual(0, drawn.GetPixel(76, 16).A);
				Assert.True(CountDark(drawn) > CountDark(empty) + 100);
			}
		}

		[Fact]
		public void StencilWithAFlagImageIsDrawn()
		{
			// Belarus's stencil draws its flag image, an embedded resource, beside the number.
			var stencil = StencilManager.ResolveStencilById("BY_N01_0000aa0");
			using (var image = new Bitmap(304, 64))
			{
				using (var g = Graphics.FromImage(image))
					stencil.Draw(g, new Rectangle(0, 0, image.Width, image.Height), "1234AB7");
				Assert.True(CountDark(image) > 100);
			}
		}

		[Theory]
		[InlineData("KS_N01_00000aa", "12", "12345AB")]
		[InlineData("ISR_N01_0000000", "12", "1234567")]
		[InlineData("NL_N01_00aaa0", "1", "12ABC3")]
		public void PartlyTypedPlateKeepsItsDashesInPlace(string stencilId, string typed, string whole)
		{
			// Every glyph of the typed part, dashes included, sits where the whole plate draws it.
			var stencil = StencilManager.ResolveStencilById(stencilId);
			using (var background = DrawStencil(stencil, null))
			using (var part = DrawStencil(stencil, typed))
			using (var full = DrawStencil(stencil, whole))
			{
				int stray = 0;
				for (int y = 0; y < part.Height; y++)
					for (int x = 0; x < part.Width; x++)
					{
						var c = part.GetPixel(x, y);
						if (c != background.GetPixel(x, y) && c != full.GetPixel(x, y))
							stray++;
					}
				Assert.Equal(0, stray);
			}
		}

		[Fact]
		public void LprIdentifierFallsBackToItsLengthPattern()
		{
			// "LPR_CIS_ab_cde" is not registered; its pattern "LPR_CIS_2L23" is.
			Assert.Same(StencilManager.ResolveStencilById("LPR_CIS_2L23"), StencilManager.ResolveStencilById("LPR_CIS_ab_cde"));
			Assert.Null(StencilManager.ResolveStencilById("XX_ab_cde"));
		}

		[Fact]
		public void NewBackgroundColourIsPainted()
		{
			// The plate keeps its 152:32 shape, so the top rows of a taller bitmap show the background.
			using (var plateImage = new PlateImage { StencilId = "RU_N01_a000aa00", Number = "A123BC77", BackColor = Color.Red })
			using (var image = new Bitmap(304, 100))
			using (var g = Graphics.FromImage(image))
			{
				plateImage.Paint(g, new Rectangle(0, 0, image.Width, image.Height));
				plateImage.BackColor = Color.Blue;
				plateImage.Paint(g, new Rectangle(0, 0, image.Width, image.Height));
				Assert.Equal(Color.Blue.ToArgb(), image.GetPixel(150, 2).ToArgb());
			}
		}

		[Fact]
		public void ClosedFormDisposesThePlateControl()
		{
			var control = new PlateControl();
			using (var form = new System.Windows.Forms.Form())
				form.Controls.Add(control);
			Assert.True(control.IsDisposed);
		}

		[Fact]
		public void QuestionMarkIsNotDrawnAsAnAsterisk()
		{
			Assert.NotEqual(GlyphFont.GetGlyph('*').PathPoints, GlyphFont.GetGlyph('?').PathPoints);
		}

		private static Bitmap Draw(string number)
		{
			using (var plateImage = new PlateImage())
			{
				plateImage.StencilId = "RU_N01_a000aa00";
				plateImage.Number = number;
				var image = new Bitmap(304, 64);
				using (var g = Graphics.FromImage(image))
					plateImage.Paint(g, new Rectangle(0, 0, image.Width, image.Height));
				return image;
			}
		}

		private static Bitmap DrawStencil(IPlateControlStencil stencil, string number)
		{
			var image = new Bitmap(304, 64);
			using (var g = Graphics.FromImage(image))
				stencil.Draw(g, new Rectangle(0, 0, image.Width, image.Height), number);
			return image;
		}

		private static int CountDark(Bitmap image)
		{
			int count = 0;
			for (int y = 0; y < image.Height; y++)
				for (int x = 0; x < image.Width; x++)
				{
					var c = image.GetPixel(x, y);
					if (c.A > 128 && c.R < 80 && c.G < 80 && c.B < 80)
						count++;
				}
			return count;
		}
	}
}
