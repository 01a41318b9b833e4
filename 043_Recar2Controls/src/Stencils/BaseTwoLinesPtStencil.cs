/*
 * Holds the geometry for two-line plate stencils: a 100 by 61.8 unit region (about 1.618 to 1)
 * with the same border, radii and spacing scheme as the single-line stencils, plus a top offset of
 * 34.5 for the second line. SetScale and FixPaintRect play the same roles as in the single-line
 * base.
 */
namespace Recar2.Controls.Stencils;

using System.Drawing;
using System.Drawing.Drawing2D;

internal abstract class BaseTwoLinesPtStencil : BasePlateControlStencil
{
	protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, 100, 62);
	/// <summary>
	/// The integer rectangle rounds the 61.8 height up to 62, while this float one keeps the exact
	/// size.
	/// </summary>
	protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, 100, 61.8f);

	protected const float DrawRegionWidth = 100f;
	protected const float DrawRegionHeight = 61.8f;

	protected const float OuterRoundingRadius = 2.5f;
	protected const float InnerRoundingRadius = 1.5f;

	protected const float BorderSize = 1.2f;
	protected const float MainPartWidth = DrawRegionWidth - BorderSize * 2;
	/// <summary>
	/// 61.8 - 2 * 1.2 = 59.4 units of inner height.
	/// </summary>
	protected const float MainPartHeight = DrawRegionHeight - BorderSize * 2;

	protected const float MainTextTopAlign = 5.5f;

	protected const float MainTextNumberSpacing = 15f;
	protected const float MainTextSymbolSpacing = 17f;

	protected const float SecondLineTopAlign = 34.5f;

	protected static readonly SizeF LetterSize = new SizeF(12, 17);
	protected static readonly SizeF SymbolSize = new SizeF(13, 21);
	protected static readonly SizeF DashSize = new SizeF(24, 17);

	protected BaseTwoLinesPtStencil() {
	}

	protected static Matrix? SetScale(Rectangle rect) {
		// Width alone sets the scale, so a 200-wide target doubles both axes. The translation
		// applies after scaling, in target pixels.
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
		FixPaintRect(ref targetRect, 100f / 61.8f);
	}
}
