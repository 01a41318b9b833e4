/*
 * Draws an 84×60-unit old-style tractor trailer plate. Shared constants fix the geometry of the
 * outer border, the inset main field and the region box in the lower right, and static helpers
 * paint them. The RenderBorder… methods paint the background layers, and RenderPlate lays the
 * first positions.Length characters into the given slots and the one or two characters after them
 * into the region slots. Before a character is validated or drawn, it passes through one
 * substitution table, so the listed lookalike letters become Latin capitals. SetScale maps the
 * 84-unit model width onto a target rectangle.
 */
namespace Recar2.Controls;

/// <summary>
/// Абстрактный класс трактоного прицепа прошлого образца
/// </summary>
public abstract class BaseTractorRusStencil : BasePlateControlStencil
{
	protected BaseTractorRusStencil() { }

	#region Static Data

	/// <summary>
	/// ={0;0;84;60}
	/// </summary>
	protected static readonly System.Drawing.Rectangle DefaultPaintRect = new(0, 0, DrawRegionWidth.TruncateToInt32(), DrawRegionHeight.TruncateToInt32());

	/// <summary>
	/// ={0;0;84;60}
	/// </summary>
	protected static readonly System.Drawing.RectangleF DefaultPaintRectF = new(0, 0, DrawRegionWidth, DrawRegionHeight);

	/// <summary>
	/// ={12; 17} <see cref="System.Drawing.SizeF"/>
	/// </summary>
	protected static readonly System.Drawing.SizeF LetterSize = new(12, 17);

	/// <summary>
	/// ={13; 21} <see cref="System.Drawing.SizeF"/>
	/// </summary>
	protected static readonly System.Drawing.SizeF MainNumberSize = new(13, 21);

	/// <summary>
	/// ={12; 17} <see cref="System.Drawing.SizeF"/>
	/// </summary>
	protected static readonly System.Drawing.SizeF RegionNumberSize = new(12, 17);

	/// <summary>
	/// A listed character is replaced by the capital beside it, both in SanitizeChar and in
	/// RenderGlyph. Any other character goes through char.ToUpper, so the letters here should match
	/// the capitals ValidateSymbol accepts.
	/// </summary>
	private static readonly System.Collections.Generic.Dictionary<char, char> _charSubstitutionTable = new()
	{
		{'а', 'A'},
		{'в', 'B'},
		{'е', 'E'},
		{'к', 'K'},
		{'м', 'M'},
		{'н', 'H'},
		{'о', 'O'},
		{'р', 'P'},
		{'с', 'C'},
		{'т', 'T'},
		{'у', 'Y'},
		{'х', 'X'},
		{'А', 'A'},
		{'В', 'B'},
		{'Е', 'E'},
		{'К', 'K'},
		{'М', 'M'},
		{'Н', 'H'},
		{'О', 'O'},
		{'Р', 'P'},
		{'С', 'C'},
		{'Т', 'T'},
		{'У', 'Y'},
		{'Х', 'X'}
	};

	/// <summary>
	/// Two region slots 15 units apart, at x 50 and 65, top 36, each 12×17. Static readonly fields
	/// initialize in textual order, so RegionNumberSize must stay declared above this array, or the
	/// slots get a zero size; _2symbolRegionLeftOffset is a const and may sit anywhere.
	/// </summary>
	protected static readonly System.Drawing.RectangleF[] _2symbolRegionPositions =
	{
		new(new(_2symbolRegionLeftOffset, RegionTextTopAlign), RegionNumberSize),
		new(new(_2symbolRegionLeftOffset + 15, RegionTextTopAlign), RegionNumberSize)
	};

	#region Constants

	protected const float DrawRegionWidth = 84;

	protected const float DrawRegionHeight = 60;

	protected const float OuterRoundingRadius = 4.5f;

	protected const float InnerRoundingRadius = 2.5f;

	protected const float BorderSize = 1.7f;

	/// <summary>
	/// Border inset on both sides: 84 − 2 × 1.7 = 80.6, and 60 − 3.4 = 56.6 for the height. The
	/// main field therefore spans 1.7 to 82.3 across and 1.7 to 58.3 down.
	/// </summary>
	protected const float MainPartWidth = 80.6f;

	protected const float MainPartHeight = 56.6f;

	/// <summary>
	/// The region box spans x 43.506 to 82.3, which ends at the main field's right edge, and y
	/// 30.566 to 61.832, which passes the field's bottom and is clipped to 58.3 when painted.
	/// </summary>
	protected const float RegionHeight = 31.265999f;

	protected const float RegionTopOffset = 30.566f;

	protected const float RegionLeftOffset = 43.506f;

	protected const float RegionWidth = 38.794f;

	protected const float RegionTextTopAlign = 36;

	protected const float RegionTextSpacing = 15;

	protected const float MainTextNumberTopAlign = 5.5f;

	protected const float MainTextNumberSpacing = 17;

	protected const float MainTextSymbolTopAlign = 9.5f;

	protected const float MainTextSymbolTopAlignSecond = RegionTextTopAlign;

	protected const float MainTextSymbolSpacing = 16;

	protected const float zoneAcr = 3.5f;

	/// <summary>
	/// The vertical separator runs at x 43.506 from the field bottom (58.3) up to 33.866. The
	/// horizontal one runs at y 30.566 from 82.3 back to 46.806, so both stop 3.3 short of the
	/// region corner.
	/// </summary>
	protected const float SeparatorLineYstartX = RegionLeftOffset;

	protected const float SeparatorLineYstartY = 58.3f;

	protected const float SeparatorLineYendX = RegionLeftOffset;

	protected const float SeparatorLineYendY = 33.866f;

	protected const float SeparatorLineXstartX = 82.3f;

	protected const float SeparatorLineXstartY = RegionTopOffset;

	protected const float SeparatorLineXendX = 46.806f;

	protected const float SeparatorLineXendY = RegionTopOffset;

	protected const float XCoordinateArc = RegionLeftOffset;

	protected const float YCoordinateArc = RegionTopOffset;

	/// <summary>
	/// Every arc uses a 7×7 bounding box, twice zoneAcr.
	/// </summary>
	protected const float WidthAcr = zoneAcr * 2;

	protected const float HeightAcr = zoneAcr * 2;

	protected const float StartAngleAcr = 180;

	protected const float SweepAngleAcr = 90;

	protected const float XCoordinateRoundAcrYleft = RegionLeftOffset - 7f;

	protected const float YCoordinateRoundArcYleft = 51.13f;

	protected const float XCoordinateRoundAcrYRight = RegionLeftOffset;

	protected const float YCoordinateRoundArcYRight = YCoordinateRoundArcYleft;

	protected const float XCoordinateRoundAcrXBottom = 75.13f;

	protected const float YCoordinateRoundArcXBottom = RegionTopOffset;

	protected const float XCoordinateRoundAcrXTop = 75.13f;

	protected const float YCoordinateRoundArcXTop = 23.566f;

	#endregion Constants

	#region 2-symbol Region - Left Aligned

	private const float _2symbolRegionLeftOffset = 50f;

	#endregion 2-symbol Region - Left Aligned

	#endregion Static Data

	/// <summary>
	/// Получить код региона
	/// </summary>
	/// <param name="plate"></param>
	/// <returns></returns>
	public abstract int GetRegionCode(string plate);

	#region Protected Static Helpers

	protected static char SanitizeChar(char c)
	{
		if (!_charSubstitutionTable.TryGetValue(c, out char s)) { s = char.ToUpper(c); }

		return s;
	}

	/// <summary>
	/// True for '#' and the twelve capitals after sanitizing, so a lowercase form of any of them
	/// passes too; digits and other letters fail.
	/// </summary>
	protected static bool ValidateSymbol(char c)
	{
		return SanitizeChar(c) switch
		{
			'#' or 'A' or 'B' or 'C' or 'E' or 'H' or 'K' or 'M' or 'O' or 'P' or 'T' or 'X' or 'Y' => true,
			_ => false,
		};
	}

	/// <summary>
	/// Only the input is sanitized, so mustBe must already be in sanitized form: mustBe 'a' fails
	/// even for 'a', which becomes 'A'.
	/// </summary>
	protected static bool ValidateSymbol(char c, char mustBe)
	{
		return SanitizeChar(c) == mustBe;
	}

	protected static bool ValidateDigit(char c)
	{
		// '#' counts as a digit. char.IsDigit accepts any Unicode decimal digit, and nothing here
		// is sanitized.
		return c is '#' || char.IsDigit(c);
	}

	/// <summary>
	/// Draws plate[i] into positions[i] for as many indices as both have. A short plate leaves
	/// trailing slots empty, and characters past the last slot are left to RenderRegion.
	/// </summary>
	protected static void RenderMainPart(System.Drawing.Graphics gx, System.Drawing.Brush b, System.Drawing.RectangleF[] positions, string plate)
	{
		int count = plate.Length;

		if (count > positions.Length)
		{
			count = positions.Length;
		}

		for (int i = 0; i < count; i++)
		{
			RenderGlyph(gx, b, plate[i], positions[i]);
		}
	}

	/// <summary>
	/// regionOffset is the index of the first region character. Only one or two remaining
	/// characters are drawn, left-aligned from slot 0; zero or three or more remaining draw
	/// nothing.
	/// </summary>
	protected static void RenderRegion(System.Drawing.Graphics gx, System.Drawing.Brush b, string plate, int regionOffset)
	{
		int count = plate.Length;

		//	2-symbol regional code
		if (count == 1 + regionOffset)
		{
			RenderGlyph(gx, b, plate[0 + regionOffset], _2symbolRegionPositions[0]);
		}
		else if (count == 2 + regionOffset)
		{
			RenderGlyph(gx, b, plate[0 + regionOffset], _2symbolRegionPositions[0]);
			RenderGlyph(gx, b, plate[1 + regionOffset], _2symbolRegionPositions[1]);
		}
	}

	protected static void RenderPlate(System.Drawing.Graphics gx, System.Drawing.Brush b, System.Drawing.RectangleF[] positions, string plate)
	{
		RenderMainPart(gx, b, positions, plate);
		// The region starts right after the last main slot. Example: 6 slots and "3733mm35" put
		// "3733mm" in the main part and "35" at x 50 and 65.
		RenderRegion(gx, b, plate, positions.Length);
	}

	#endregion Protected Static Helpers

	#region Protected Static Base Helpers

	protected static void RenderGlyph(System.Drawing.Graphics g, System.Drawing.Brush b, char c, System.Drawing.RectangleF pos)
	{
		// If GlyphFont returns no path, the character is skipped. The size passed depends only on
		// whether the sanitized character is numeric (13×21) or not (12×17), not on the slot's
		// rectangle.
		if (!_charSubstitutionTable.TryGetValue(c, out char ch)) { ch = char.ToUpper(c); }

		System.Drawing.Drawing2D.GraphicsPath? path = GlyphFont.GetGlyph(ch);

		if (path is not null)
		{
			FillGlyph(g, b, path, char.IsNumber(ch) ? MainNumberSize : LetterSize, pos);
		}
	}

	protected static void RenderBorderBackground(System.Drawing.Graphics gx, System.Drawing.Brush b)
	{
		FillRoundedRectangle(gx, b, DefaultPaintRectF, OuterRoundingRadius);
	}

	protected static void RenderMainPartBackground(System.Drawing.Graphics gx, System.Drawing.Brush b)
	{
		FillRoundedRectangle(gx, b, new(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
	}

	protected static void RenderBorderWithRegionSeparator(System.Drawing.Graphics gx, System.Drawing.Brush borderBrush, System.Drawing.Brush backgroundBrush)
	{
		RenderBorderWithRegionSeparator(gx, borderBrush, backgroundBrush, backgroundBrush);
	}

	protected static void RenderBorderWithRegionSeparator(System.Drawing.Graphics gx,
		System.Drawing.Brush borderBrush, System.Drawing.Brush mainBackgroundBrush, System.Drawing.Brush regionBackgroundBrush)
	{
		// Painted back to front, each layer covering the last: the 84×60 border shape (radius
		// 4.5), the field inset by 1.7 (radius 2.5), then the region box.
		RenderBorderBackground(gx, borderBrush);
		RenderMainPartBackground(gx, mainBackgroundBrush);
		// The intersection clips the region box to the main field: x 43.506–82.3, y 30.566–58.3,
		// height 27.734 instead of 31.266.
		FillRoundedRectangle(gx, regionBackgroundBrush, System.Drawing.RectangleF.Intersect(new(RegionLeftOffset, RegionTopOffset, RegionWidth, RegionHeight),
			new(BorderSize, BorderSize, MainPartWidth, MainPartHeight)), InnerRoundingRadius);

		System.Drawing.Drawing2D.GraphicsPath mainSeparatorPath = new();
		System.Drawing.Drawing2D.GraphicsPath regionSeparatorPath = new();

		// Separators and arcs use a black pen as wide as the border, whatever brushes are passed.
		System.Drawing.Pen pn = new(System.Drawing.Color.Black, BorderSize);

		regionSeparatorPath.AddLine(new System.Drawing.PointF(RegionLeftOffset, SeparatorLineYstartY), new System.Drawing.PointF(RegionLeftOffset, SeparatorLineYendY));
		mainSeparatorPath.AddLine(new System.Drawing.PointF(SeparatorLineXstartX, RegionTopOffset), new System.Drawing.PointF(SeparatorLineXendX, RegionTopOffset));

		gx.DrawPath(pn, mainSeparatorPath);
		gx.DrawPath(pn, regionSeparatorPath);

		// The first arc, 180° through 270° in a box at the region corner, rounds the gap the lines
		// leave. The other four sit where separators meet the border: two at the vertical line's
		// foot (x 36.506 and 43.506, y 51.13) and two at the horizontal line's end (x 75.13, y
		// 23.566 and 30.566).
		gx.DrawArc(pn, XCoordinateArc, YCoordinateArc, WidthAcr, HeightAcr, StartAngleAcr, SweepAngleAcr);
		gx.DrawArc(pn, XCoordinateRoundAcrYleft, YCoordinateRoundArcYleft, WidthAcr, HeightAcr, 0, SweepAngleAcr);
		gx.DrawArc(pn, XCoordinateRoundAcrYRight, YCoordinateRoundArcYRight, WidthAcr, HeightAcr, SweepAngleAcr, SweepAngleAcr);
		gx.DrawArc(pn, XCoordinateRoundAcrXBottom, YCoordinateRoundArcXBottom, WidthAcr, HeightAcr, 270, SweepAngleAcr);
		gx.DrawArc(pn, XCoordinateRoundAcrXTop, YCoordinateRoundArcXTop, WidthAcr, HeightAcr, 0, SweepAngleAcr);
	}

	/// <summary>
	/// Paints the same two layers as the separator version, with no region box, lines or arcs.
	/// </summary>
	protected static void RenderBorderWithoutRegionSeparator(System.Drawing.Graphics gx, System.Drawing.Brush borderBrush, System.Drawing.Brush backgroundBrush)
	{
		RenderBorderBackground(gx, borderBrush);
		FillRoundedRectangle(gx, backgroundBrush, new(BorderSize, BorderSize, MainPartWidth, MainPartHeight), InnerRoundingRadius);
	}

	protected static void FixPaintRect(ref System.Drawing.Rectangle targetRect)
	{
		FixPaintRect(ref targetRect, 1.4f);
	}

	/// <summary>
	/// Translate and Scale both prepend, so points are scaled, then shifted: p → p × Width/84 + (X,
	/// Y). For rect (10, 20, 168, 120) the ratio is 2, and (84, 60) lands at (178, 140). Height is
	/// ignored, and identity steps are skipped.
	/// </summary>
	protected static System.Drawing.Drawing2D.Matrix SetScale(System.Drawing.Rectangle rect)
	{
		float scaleRatio = rect.Width / DrawRegionWidth;
		System.Drawing.Drawing2D.Matrix matrix = new();

		if (rect.X != 0 || rect.Y != 0)
		{
			matrix.Translate(rect.X, rect.Y);
		}

		if (scaleRatio != 1)
		{
			matrix.Scale(scaleRatio, scaleRatio);
		}

		return matrix;
	}

	#endregion Protected Static Base Helpers
}
