/*
 * Shared base for two-line AM stencils. It fixes a 120 by 59 design space, the border and rounding
 * sizes, the glyph sizes and lazily loaded flag and hologram bitmaps. It also maps that design
 * space onto a caller's rectangle. Subclasses call FixPaintRect on the target and then install
 * SetScale's matrix before drawing in design units.
 */
namespace Recar2.Controls.Stencils;

using System.Drawing;
using System.Drawing.Drawing2D;


internal abstract class TwoLinesAmStencil : BasePlateControlStencil
{
    protected const float DrawRegionWidth = 120f;
	protected const float DrawRegionHeight = 59f;

	protected const float OuterRoundingRadius = 2.5f;
	protected const float InnerRoundingRadius = 1.5f;
	/// <summary>
	/// 1.2 + 117.6 + 1.2 = 120 and 1.2 + 56.6 + 1.2 = 59, so the main part fills the draw region
	/// inside an even border.
	/// </summary>
	protected const float BorderSize = 1.2f;
	protected const float MainPartWidth = 117.6f;
	protected const float MainPartHeight = 56.6f;

	protected const float MainTextTopAlign = 3f;
	protected const float MainTextNumberSpacing = 15f;
	protected const float MainTextSymbolSpacing = 16f;
	protected const float SecondLineTopAlign = 31f;

	protected readonly static Rectangle DefaultPaintRect = new(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);
	protected readonly static RectangleF DefaultPaintRectF = new(0f, 0f, DrawRegionWidth, DrawRegionHeight);

	/// <summary>
	/// Lazy, so each bitmap is loaded on first Value, and that one instance is shared by every
	/// stencil derived from this class.
	/// </summary>
	protected static Lazy<Bitmap> SvgAmFlag { get; } = Utility.LazyLoadBitmap("Recar2.Resources.AmFlag.png");
	protected static Lazy<Bitmap> SvgAmNewHologram { get; } = Utility.LazyLoadBitmap("Recar2.Resources.AmNewHologram.png");

	protected readonly static SizeF LetterSize = new(14f, 17f);
	protected readonly static SizeF SymbolSize = new(13f, 21f);
	protected readonly static SizeF SmallSymbolSize = new(9f, 14f);
	protected readonly static SizeF DashSize = new(21f, 17f);


	protected TwoLinesAmStencil()
	{
	}


	/// <summary>
	/// The scale comes from width alone, so the target must already have the 120:59 ratio. With the
	/// default Prepend order the scale applies first: a 240-wide target at (10, 20) maps design
	/// point (1, 1) to (12, 22).
	/// </summary>
	protected static Matrix SetScale(Rectangle rect)
	{
		float scale = rect.Width / DrawRegionWidth;

		// Prepare the transform matrix.
		Matrix m = new();
		if (rect.X != 0 || rect.Y != 0)
			m.Translate(rect.X, rect.Y);
		if (scale != 1f)
			m.Scale(scale, scale);

		return m;
	}

	/// <summary>
	/// Passes the design ratio 120/59 to the base overload, which adjusts targetRect in place.
	/// </summary>
	protected static void FixPaintRect(ref Rectangle targetRect)
	{
		BasePlateControlStencil.FixPaintRect(
			ref targetRect,
			DrawRegionWidth / DrawRegionHeight);
	}
}
