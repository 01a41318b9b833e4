/*
 * Holds the shared geometry for single-line plate stencils: a 152 by 32 unit drawing region,
 * border and corner radii, text top offsets, character spacing and glyph box sizes. Derived
 * stencils draw in these fixed units. At draw time FixPaintRect adjusts the target rectangle to
 * the region's proportions, and SetScale then builds the transform that maps the units onto that
 * rectangle.
 */
namespace Recar2.Controls.Stencils;

using System.Drawing;
using System.Drawing.Drawing2D;

public abstract class BasePtStencil : BasePlateControlStencil
{
	/// <summary>
	/// Integer twin of DefaultPaintRectF, for APIs that take a Rectangle, such as the background
	/// gradient in the implementation.
	/// </summary>
	protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, 152, 32);
	protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);

	protected const float DrawRegionWidth = 152f;
	protected const float DrawRegionHeight = 32f;

	protected const float OuterRoundingRadius = 2.5f;
	protected const float InnerRoundingRadius = 1.5f;

	protected const float BorderSize = 1.2f;
	/// <summary>
	/// Inner area inside the border on both sides: 152 - 2 * 1.2 = 149.6 wide and 32 - 2.4 = 29.6
	/// high.
	/// </summary>
	protected const float MainPartWidth = DrawRegionWidth - BorderSize * 2;
	protected const float MainPartHeight = DrawRegionHeight - BorderSize * 2;

	protected const float MainTextTopAlign = 5.5f;
	protected const float SmallTextTopAlign = 3.5f;

	protected const float MainTextNumberSpacing = 15f;
	protected const float MainTextSymbolSpacing = 16f;

	protected static readonly SizeF LetterSize      = new SizeF(14, 17);
	protected static readonly SizeF SmallSymbolSize = new SizeF(8,  24);
	protected static readonly SizeF SymbolSize      = new SizeF(13, 21);
	protected static readonly SizeF DashSize        = new SizeF(21, 17);

	protected BasePtStencil() {
	}

	protected static Matrix? SetScale(Rectangle rect) {
		// Scale comes from width alone, so a 304-wide target gives 2 on both axes. Matrix.Scale
		// prepends by default, so points are scaled first and then shifted by rect.X and rect.Y,
		// which keeps the offset in target pixels.
		var scale = rect.Width / DrawRegionWidth;
		var matrix = new Matrix();

		if(rect.X != 0 || rect.Y != 0) {
			matrix.Translate(rect.X, rect.Y);
		}

		if(scale != 1) {
			matrix.Scale(scale, scale);
		}

		return matrix;
	}

	protected static void FixPaintRect(ref Rectangle targetRect) {
		// Passes the region's width-to-height ratio, 152 / 32 = 4.75, to the base overload.
		FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
	}
}
