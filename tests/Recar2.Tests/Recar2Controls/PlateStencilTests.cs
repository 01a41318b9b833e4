/*
 * Checks plate stencils looked up by identifier through StencilManager in two ways: Validate is
 * run on whole plate strings, and Draw output is compared pixel by pixel between drawings. Draw
 * and DrawStencil both paint into a new 304 x 64 bitmap, so drawings of one stencil line up at the
 * same coordinates. CountDark reduces a bitmap to its number of opaque, near-black pixels. The
 * remaining tests cover PlateImage repainting a new background colour, disposal of a PlateControl
 * through its form, and GlyphFont outlines for '?' and '*'.
 */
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
			// Select keeps the order of ChosenStencilIds, so index 0 is the Russian stencil and
			// index 1 the Belarusian one; the expected array { true, false } below depends on that
			// order.
			var stencils = ChosenStencilIds.Select(StencilManager.ResolveStencilById).ToArray();
			// A null stencil from an unknown identifier fails here, before Validate would be
			// called on it.
			Assert.All(stencils, Assert.NotNull);

			// A Russian plate: letter, three digits, two letters, region.
			Assert.Equal(new[] { true, false }, stencils.Select(s => s.Validate("A123BC77")));
			// One digit short of the Russian layout, and not a Belarusian one either.
			Assert.DoesNotContain(stencils, s => s.Validate("A12BC77"));
		}

		/// <summary>
		/// Each row gives a stencil identifier, a plate and the result Validate must return. Some
		/// rows that expect false use a plate one character longer than the layout, so a stencil
		/// that matched only a prefix fails them. For example, "AM_N01_000aa00" accepts "123AB45"
		/// but not "123AB457".
		/// </summary>
		[Theory]
		[InlineData("ABH_N01_a000aa", "A123BC77", false)]
		[InlineData("AM_N01_000aa00", "123AB45", true)]
		[InlineData("AM_N01_000aa00", "123AB457", false)]
		[InlineData("AE_N01_a00000", "A1234567", false)]
		[InlineData("AE_N02_a0000", "A1234", true)]
		[InlineData("AZ_N01_00aa000", "10AB123", true)]
		[InlineData("BE_N01_aaa000", "ABC-123", true)]
		[InlineData("BE_N01_aaa000", "ABC-1234", false)]
		[InlineData("BG_N02_a0000aa", "A1234BC", true)]
		[InlineData("BG_N02_a0000aa", "A1234BC7", false)]
		[InlineData("CH_N02_aa00000", "ZH12345", true)]
		[InlineData("CH_N02_aa00000", "ZH123456", false)]
		[InlineData("CZ_N01_0a00000", "1A23456", true)]
		[InlineData("CZ_N02_0aa0000", "1AB23457", false)]
		[InlineData("DE_N03_aaa0000", "ABC1234", true)]
		[InlineData("DE_N03_aaa0000", "ABC12345", false)]
		[InlineData("ES_N01_0000aaa", "1234ABC", true)]
		[InlineData("ES_N01_0000aaa", "1234ABC7", false)]
		[InlineData("FR_N03_000aa00", "123AB45", true)]
		[InlineData("FR_N03_000aa00", "123AB456", false)]
		[InlineData("GB_N01_aa00aaa", "AB12CDE", true)]
		[InlineData("GB_N01_aa00aaa", "AB12CDE7", false)]
		[InlineData("GE_N01_aa000aa", "AB-123-CD", true)]
		[InlineData("GE_N03_aaa000", "ABC-1234", false)]
		[InlineData("GR_N01_aaa0000", "ABC1234", true)]
		[InlineData("GR_N02_a00000", "A-123456", false)]
		[InlineData("HK_N01_aa0000", "ZH123456", false)]
		[InlineData("HK_N05_aa000", "AB123", true)]
		[InlineData("HU_N01_aaa000", "ABC-123", true)]
		[InlineData("HU_N01_aaa000", "ABC-123Z", false)]
		[InlineData("IE_N01_00a0000", "12-D-3456", true)]
		[InlineData("ITA_N01_aa000aa", "AB123CD", true)]
		[InlineData("ITA_N01_aa000aa", "AB123CDE", false)]
		[InlineData("KR_N01_00a0000", "12A3456", true)]
		[InlineData("KR_N01_00a0000", "12A3456Z", false)]
		[InlineData("KS_N01_00000aa", "12345AB", true)]
		[InlineData("KW_N02_000000", "1-23456", true)]
		[InlineData("KW_N04_00000", "123456", false)]
		[InlineData("LU_N01_aa0000", "AB123456", false)]
		[InlineData("LU_N02_00000", "12345", true)]
		[InlineData("MA_N09_000a0", "123A45", false)]
		[InlineData("ME_N01_aaaa000", "ABCD123", true)]
		[InlineData("ME_N01_aaaa000", "ABCD1234", false)]
		[InlineData("PL_N01_aa0a000", "AB1C234", true)]
		[InlineData("PL_N06_aaaa000", "ABCD1234", false)]
		[InlineData("PT_N04_a000000", "A123456", true)]
		[InlineData("QA_N01_000000", "1234567", true)]
		[InlineData("QA_N02_00000", "12345678", false)]
		[InlineData("SE_N01_aaa000", "ABC12345", false)]
		[InlineData("TH_N02_aa000", "AB123C", false)]
		[InlineData("TH_N09_a0000", "A-1234", true)]
		[InlineData("TJ_N03_000aa00", "123AB45", true)]
		[InlineData("TJ_N03_000aa00", "123AB456", false)]
		[InlineData("TR_N01_00aa000", "34AB123", true)]
		[InlineData("TR_N01_00aa000", "34AB123Z", false)]
		[InlineData("UG_N01_aaa000a", "UAB123C", true)]
		[InlineData("UG_N01_aaa000a", "UAB123CD", false)]
		[InlineData("US_N02_0000aa", "1234AB56", false)]
		[InlineData("US_N05_aaa00", "ABC12", true)]
		[InlineData("VN_N01_00a00000", "12A34567", true)]
		[InlineData("BY_N02_0aa0000", "1AB2345", true)]
		[InlineData("LPR_CIS_X", "123456789", true)]
		[InlineData("DNR_N01_a000aa", "A123BC77", false)]
		[InlineData("LPR_EU_X", "123456789", true)]
		[InlineData("EST_N03_000aa", "123AB", true)]
		[InlineData("EST_N03_000aa", "123AB7", false)]
		[InlineData("FI_N01_aaa000", "ABC-123", true)]
		[InlineData("FI_N01_aaa000", "ABC-1234", false)]
		[InlineData("ISR_N01_0000000", "1234567", true)]
		[InlineData("KG_N02_a0000aa", "A1234BC", true)]
		[InlineData("KG_N02_a0000aa", "A1234BC7", false)]
		[InlineData("KZ_N03_a000aaa", "A123BCD", true)]
		[InlineData("KZ_N03_a000aaa", "A123BCD7", false)]
		[InlineData("LT_N01_aaa000", "ABC12345", false)]
		[InlineData("LT_N05_aa000", "AB123", true)]
		[InlineData("LV_N01_aa0000", "AB-1234", true)]
		[InlineData("LV_N04_aa00", "AB-12-34", false)]
		[InlineData("MD_N01_aaaa000", "ABCD123", true)]
		[InlineData("MD_N03_aaa000", "ABC123XY", false)]
		[InlineData("MNG_N01_0000aaa", "1234ABC", true)]
		[InlineData("MNG_N01_0000aaa", "1234ABCD", false)]
		[InlineData("NL_N13_aaaa00", "ABC-D12", true)]
		[InlineData("NL_N13_aaaa00", "ABC-D12X", false)]
		[InlineData("OS_N01_a000aa", "A123BC45", false)]
		[InlineData("OS_N06_000aa", "123AB", true)]
		[InlineData("RO_N01_a00aaa", "B12ABCXY", false)]
		[InlineData("RO_N03_a000aaa", "B123ABC", true)]
		[InlineData("TM_N02_a0000aa", "A1234BC", true)]
		[InlineData("TM_N02_a0000aa", "A1234BC5", false)]
		[InlineData("AE_N05_a0000", "A1234", true)]
		[InlineData("AE_N12_000000", "12345678", false)]
		[InlineData("AM_N06_00aa_000", "12AB345", true)]
		[InlineData("AM_N06_00aa_000", "12AB3456", false)]
		[InlineData("AZ_N02_00_aa000", "12AB345", true)]
		[InlineData("AZ_N02_00_aa000", "12AB3456", false)]
		[InlineData("BE_N04_aaaa000", "ABCD123", true)]
		[InlineData("BG_N03_a_0000_aa", "A1234BC", true)]
		[InlineData("BG_N03_a_0000_aa", "A1234BCD", false)]
		[InlineData("BY_N07_0000_aa0", "1234AB5", true)]
		[InlineData("LPR_CIS_2L23", "1234567", true)]
		[InlineData("LPR_CIS_2L23", "12345678", false)]
		[InlineData("CH_N07_aa_00000", "AB12345", true)]
		[InlineData("CH_N07_aa_00000", "AB123456", false)]
		[InlineData("CZ_N07_0aa_0000", "1AB2345", true)]
		[InlineData("CZ_N07_0aa_0000", "1AB23456", false)]
		[InlineData("LPR_EU_2L23", "1234567", true)]
		[InlineData("LPR_EU_2L23", "12345678", false)]
		[InlineData("ES_N09_0000_aaa", "1234ABC", true)]
		[InlineData("ES_N09_0000_aaa", "1234ABCD", false)]
		[InlineData("EST_N02_00aaa", "12ABC", true)]
		[InlineData("EST_N02_00aaa", "12ABCD", false)]
		[InlineData("FR_N04_aa_000aa", "AB123CD", true)]
		[InlineData("FR_N04_aa_000aa", "AB123CDE", false)]
		[InlineData("GE_N02_aa_000aa", "AB-123-CD", true)]
		[InlineData("GE_N04_aaa_000", "ABC12345", false)]
		[InlineData("HK_N03_aa_000", "AB123", true)]
		[InlineData("HK_N03_aa_000", "AB1234", false)]
		[InlineData("ITA_N03_aa_00000", "AB12345", true)]
		[InlineData("ITA_N03_aa_00000", "AB123456", false)]
		[InlineData("KG_N03_0000_aaa", "1234ABC", true)]
		[InlineData("KG_N03_0000_aaa", "1234ABCD", false)]
		[InlineData("KR_N04_00_a0000", "12A3456", true)]
		[InlineData("KR_N04_00_a0000", "12A34567", false)]
		[InlineData("KW_N05_00_00000", "1234567", true)]
		[InlineData("KW_N05_00_00000", "12345678", false)]
		[InlineData("KZ_N07_a000_aaa", "A123BCD", true)]
		[InlineData("KZ_N07_a000_aaa", "A123BCDE", false)]
		[InlineData("LT_N02_aaa000", "ABC12345", false)]
		[InlineData("LT_N06_000aa", "123AB", true)]
		[InlineData("LU_N04_aa_0000", "AB123456", false)]
		[InlineData("LV_N05_aa00", "AB12", true)]
		[InlineData("LV_N05_aa00", "AB123456", false)]
		[InlineData("MA_N05_0000_a0", "1234A56", false)]
		[InlineData("ME_N02_aa_aa000", "ABCD123", true)]
		[InlineData("ME_N03_aa_aa00", "ABCD1234", false)]
		[InlineData("MNG_N02_0000_aaa", "1234ABC", true)]
		[InlineData("MNG_N03_0000_aaa", "1234ABCD", false)]
		[InlineData("NL_N11_aa_aa00", "ABCD-12", true)]
		[InlineData("NL_N11_aa_aa00", "ABCD-12X", false)]
		[InlineData("PT_N05_00_aa00", "12AB-34", true)]
		[InlineData("QA_N05_000000", "12345678", false)]
		[InlineData("QA_N06_00000", "12345", true)]
		[InlineData("UG_N02_aaa_000a", "ABC123D", true)]
		[InlineData("UG_N02_aaa_000a", "ABC123DE", false)]
		[InlineData("VN_N02_00a_00000", "12A34567", true)]
		[InlineData("KR_N02_00a0000", "12A3456", true)]
		[InlineData("KR_N02_00a0000", "12A34567", false)]
		[InlineData("UA_N02_0000000aa", "12345-67AB", true)]
		[InlineData("UA_N04_a0000aa", "A1234BC5", false)]
		[InlineData("UZ_N08_00aa000", "12AB3456", false)]
		[InlineData("UZ_N10_a0000", "A12-34", true)]
		public void PlateIsValidatedAgainstItsWholeLayout(string stencilId, string plate, bool valid)
		{
			// A plate of the stencil's layout, with its dashes or without them, is valid; one with a
			// character left over, or of another layout, is not.
			Assert.Equal(valid, StencilManager.ResolveStencilById(stencilId).Validate(plate));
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
				// A new Bitmap starts fully transparent, so a non-zero alpha at (76, 16) shows
				// that something was painted there. Both bitmaps come from Draw with the same
				// stencil and size, so only the number differs, and it must add more than 100
				// pixels that CountDark counts.
				Assert.True(CountDark(drawn) > CountDark(empty) + 100);
			}
		}

		[Fact]
		public void StencilWithAFlagImageIsDrawn()
		{
			// Belarus's stencil draws its flag image, an embedded resource, beside the number.
			var stencil = StencilManager.ResolveStencilById("BY_N01_0000aa0");
			// Only a lower bound on dark pixels is checked, so this shows that drawing completes
			// and marks the bitmap, not where the flag lands; "1234AB7" fits the Belarusian layout
			// used in the first test.
			using (var image = DrawStencil(stencil, "1234AB7"))
				Assert.True(CountDark(image) > 100);
		}

		/// <summary>
		/// Each row gives a typed prefix and a whole plate of the same layout; in some rows the
		/// whole plate has dashes just past the prefix, e.g. "12A" of "12A-345-67".
		/// </summary>
		[Theory]
		[InlineData("KS_N01_00000aa", "12", "12345AB")]
		[InlineData("ISR_N01_0000000", "12", "1234567")]
		[InlineData("NL_N01_00aaa0", "1", "12ABC3")]
		[InlineData("AZ_N01_00aa000", "1", "10AB123")]
		[InlineData("CZ_N04_aaa0000", "AB", "ABC12-34")]
		[InlineData("GE_N01_aa000aa", "AB1", "AB-123-CD")]
		[InlineData("GR_N01_aaa0000", "AB", "ABC1234")]
		[InlineData("HU_N01_aaa000", "AB", "ABC-123")]
		[InlineData("IE_N01_00a0000", "12", "12-A-3456")]
		[InlineData("KW_N01_0000000", "1", "12-34567")]
		[InlineData("PT_N01_0000aa", "12", "12-34-AB")]
		[InlineData("TH_N06_000000", "1", "12-3456")]
		[InlineData("VN_N01_00a00000", "12A", "12A-345-67")]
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
						// Typed glyphs must match the whole plate's pixels, and positions not yet
						// typed must match the empty plate; a glyph drawn at another offset
						// differs from both and counts as stray.
						if (c != background.GetPixel(x, y) && c != full.GetPixel(x, y))
							stray++;
					}
				// No tolerance is allowed: a single differing edge pixel fails the test.
				Assert.Equal(0, stray);
			}
		}

		[Fact]
		public void TwoLineMontenegrinDigitsFollowTheLetters()
		{
			// ME_N02 draws "AB" over "CD888": as on the one-line plate, the digits follow the letters.
			var stencil = StencilManager.ResolveStencilById("ME_N02_aa_aa000");
			using (var background = DrawStencil(stencil, null))
			using (var letters = DrawStencil(stencil, "ABCD"))
			using (var digit = DrawStencil(stencil, "ABCD8"))
			{
				// With these starting values, if either scan finds nothing the gap is at least
				// Width - 0 = 304 or negative, outside the accepted range, so a missing glyph
				// fails rather than passes.
				int lettersEnd = 0, digitStart = digit.Width;
				// Starting at Height / 2 restricts both scans to the lower half, where "CD888" is
				// drawn, so "AB" on the upper line affects neither edge.
				for (int y = digit.Height / 2; y < digit.Height; y++)
					for (int x = 0; x < digit.Width; x++)
					{
						// lettersEnd becomes the rightmost lower-half column that "ABCD" changed
						// from the empty plate; digitStart becomes the leftmost column that the
						// added "8" changed.
						if (letters.GetPixel(x, y) != background.GetPixel(x, y))
							lettersEnd = System.Math.Max(lettersEnd, x);
						if (digit.GetPixel(x, y) != letters.GetPixel(x, y))
							digitStart = System.Math.Min(digitStart, x);
					}
				// The digit must begin at or after the letters' last column and at most 8 pixels
				// past it.
				Assert.InRange(digitStart - lettersEnd, 0, 8);
			}
		}

		[Fact]
		public void LprIdentifierFallsBackToItsLengthPattern()
		{
			// "LPR_CIS_ab_cde" is not registered; its pattern "LPR_CIS_2L23" is.
			Assert.Same(StencilManager.ResolveStencilById("LPR_CIS_2L23"), StencilManager.ResolveStencilById("LPR_CIS_ab_cde"));
			// An identifier outside the LPR patterns resolves to null, not to some other stencil.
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
				// Red is painted first, so the later check sees blue only if the second Paint
				// fills the background again rather than leaving the earlier colour.
				plateImage.Paint(g, new Rectangle(0, 0, image.Width, image.Height));
				plateImage.BackColor = Color.Blue;
				plateImage.Paint(g, new Rectangle(0, 0, image.Width, image.Height));
				// ToArgb compares packed values; Color equality would also weigh the name, which
				// Color.Blue has and a pixel read back with GetPixel does not.
				Assert.Equal(Color.Blue.ToArgb(), image.GetPixel(150, 2).ToArgb());
			}
		}

		[Fact]
		public void ClosedFormDisposesThePlateControl()
		{
			var control = new PlateControl();
			using (var form = new System.Windows.Forms.Form())
				form.Controls.Add(control);
			// Disposing a WinForms form disposes the controls it holds, so the control is checked
			// only after the using block has closed the form.
			Assert.True(control.IsDisposed);
		}

		[Fact]
		public void QuestionMarkIsNotDrawnAsAnAsterisk()
		{
			// xUnit compares the PathPoints arrays element by element, so the test fails only if
			// both outlines have the same point sequence.
			Assert.NotEqual(GlyphFont.GetGlyph('*').PathPoints, GlyphFont.GetGlyph('?').PathPoints);
		}

		private static Bitmap Draw(string number)
		{
			// The PlateImage is disposed on return, but the bitmap it painted into is returned,
			// and the caller owns and disposes it.
			using (var plateImage = new PlateImage())
			{
				plateImage.StencilId = "RU_N01_a000aa00";
				plateImage.Number = number;
				// 304 x 64 is twice 152 x 32, keeping the plate's 152:32 proportion.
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
					// The pixel must be mostly opaque and have every channel below 80, e.g. (255,
					// 30, 30, 30) counts but (255, 30, 30, 200) does not; GetPixel runs 304 x 64 =
					// 19,456 times per image.
					if (c.A > 128 && c.R < 80 && c.G < 80 && c.B < 80)
						count++;
				}
			return count;
		}
	}
}
