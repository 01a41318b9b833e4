using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics.CodeAnalysis;

namespace Recar2.Controls.Stencils;

/// <summary>
/// Представляет базовый класс для двухстрочных гонконгских номеров.
/// </summary>

[ExcludeFromCodeCoverage]
internal abstract class TwoLinesHkStencil : BasePlateControlStencil {
	/// <summary>
	/// The draw region width.
	/// </summary>
	protected const float DrawRegionWidth = 120F;

	/// <summary>
	/// The draw region height.
	/// </summary>
	protected const float DrawRegionHeight = 59F;

	/// <summary>
	/// The outer rounding radius.
	/// </summary>
	protected const float OuterRoundingRadius = 2.5F;

	/// <summary>
	/// The inner rounding radius.
	/// </summary>
	protected const float InnerRoundingRadius = 1.5F;

	/// <summary>
	/// The border size.
	/// </summary>
	protected const float BorderSize = 1.2F;

	/// <summary>
	/// The main part width.
	/// </summary>
	protected const float MainPartWidth = 117.6F;

	/// <summary>
	/// The main part height.
	/// </summary>
	protected const float MainPartHeight = 56.6F;

	/// <summary>
	/// Top align for the main text.
	/// </summary>
	protected const float MainTextTopAlign = 3F;

	/// <summary>
	/// Next number spacing for the main text.
	/// </summary>
	protected const float MainTextNumberSpacing = 15F;

	/// <summary>
	/// Next symbol spacing for the main text.
	/// </summary>
	protected const float MainTextSymbolSpacing = 16F;

	/// <summary>
	/// Top align for the second line.
	/// </summary>
	protected const float SecondLineTopAlign = 29F;

	/// <summary>
	/// A sample plate size.
	/// </summary>
	protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);

	/// <summary>
	/// A sample plate size.
	/// </summary>
	protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0f, 0f, DrawRegionWidth, DrawRegionHeight);

	/// <summary>
	/// The letter size.
	/// </summary>
	protected static readonly SizeF LetterSize = new SizeF(14F, 17F);

	/// <summary>
	/// The symbol size.
	/// </summary>
	protected static readonly SizeF SymbolSize = new SizeF(13F, 21F);

	/// <summary>
	/// The dash size.
	/// </summary>
	protected static readonly SizeF DashSize = new SizeF(21F, 17F);

	/// <summary>
	/// Initializes a new instance of the <see cref="TwoLinesHkStencil"/> class.
	/// </summary>
	protected TwoLinesHkStencil() {
	}

	/// <summary>
	/// Sets the scale matrix needed for rendering based on the specified rectangle.
	/// </summary>
	/// <param name="rect">A rectangle.</param>
	/// <returns>A matrix.</returns>
	protected static Matrix SetScale(Rectangle rect) {
		// Scale comes from the width alone. The height is expected to follow from the ratio
		// FixPaintRect enforces. For example, a target 240 wide gives a scale of 2, so a
		// 59-unit-high plate draws 118 high.
		float scale = (float)rect.Width / DrawRegionWidth;
		var res = new Matrix();

		// Translation is skipped for a rectangle at the origin, so an identity matrix stays
		// untouched.
		if (rect.X != 0 || rect.Y != 0) {
			res.Translate(rect.X, rect.Y);
		}

		// Scaling is applied after the translate call, so with the default prepend order points
		// are scaled first and then offset by the rectangle position in device units.
		if (scale != 1f) {
			res.Scale(scale, scale);
		}

		return res;
	}

	/// <summary>
	/// Updates the specified rectangle to ensure consistent rendering regardless of outer rounding borders.
	/// </summary>
	/// <param name="targetRect">A rectangle.</param>
	protected static void FixPaintRect(ref Rectangle targetRect) {
		// Forces the target to the 120:59 plate ratio, about 2.03. The border of 1.2 + 117.6 + 1.2
		// = 120 by 1.2 + 56.6 + 1.2 = 59 then fills the region exactly.
		FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
	}
}
