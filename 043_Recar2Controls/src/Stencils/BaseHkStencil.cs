/*
 * Defines the 152 by 32 unit geometry of a one-row plate and the helpers that map it onto a target
 * rectangle, so derived stencils can draw in these units at any size.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils;

internal abstract class BaseHkStencil : BasePlateControlStencil
{
	protected const float DrawRegionWidth = 152;

	protected const float DrawRegionHeight = 32f;

	protected const float OuterRoundingRadius = 2.5f;

	protected const float InnerRoundingRadius = 1.5f;

	protected const float BorderSize = 1.2f;

	protected const float MainPartWidth = 149.6f;
	
	protected const float MainPartWidthRegion = 30.4f;

	protected const float MainPartHeight = 29.6f;

	protected const float MainTextTopAlign = 5f;

	protected const float MainTextNumberSpacing = 15f;

	protected const float MainTextSymbolSpacing = 16f;

	protected static readonly Rectangle DefaultPaintRect = new(0, 0, 152, (int) DrawRegionHeight);

	protected static readonly RectangleF DefaultPaintRectF = new(0, 0, DrawRegionWidth, DrawRegionHeight);
	
	protected static readonly SizeF SymbolSize = new SizeF(13, 21);

	protected static readonly SizeF DashSize = new SizeF(21, 17);

	protected BaseHkStencil()
	{
	}

	/// <summary>
	/// Scale comes from the width alone and is applied to both axes, so a target 304 wide gives 2
	/// and the 32-unit height draws as 64. Translate and Scale both prepend, so points are scaled
	/// first and the offset stays in target pixels.
	/// </summary>
	protected static Matrix SetScale(Rectangle rect)
	{
		var scale = rect.Width / DrawRegionWidth;
		var matrix = new Matrix();
		if (rect.X != 0 || rect.Y != 0)
			matrix.Translate(rect.X, rect.Y);
		if (scale != 1)
			matrix.Scale(scale, scale);
		return matrix;
	}

	protected static void FixPaintRect(ref Rectangle targetRect)
	{
		// 4.75 is DrawRegionWidth over DrawRegionHeight, 152 / 32.
		FixPaintRect(ref targetRect, 4.75f);
	}
}
