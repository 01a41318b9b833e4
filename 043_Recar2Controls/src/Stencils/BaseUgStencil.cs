/*
 * Shared geometry for the derived plate stencils. Every shape and glyph box is laid out in a fixed
 * 152 by 32 unit design space. SetScale and FixPaintRect map that space onto the caller's target
 * rectangle, and subclasses draw in design units after installing that matrix.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils; 

internal abstract class BaseUgStencil : BasePlateControlStencil {
	// Draw region parameters.
	protected const float DrawRegionWidth 	        = 152.0f;
	protected const float DrawRegionHeight          = 32.0f;
	protected const float OuterRoundingRadius       = 2.5f;
	protected const float InnerRoundingRadius       = 1.5f;
	protected const float BorderSize                = 1.2f;
	/// <summary>
	/// 149.6 by 29.6 is the 152 by 32 region less a 1.2 border on each side, so the main part sits
	/// at (1.2, 1.2) inside the outer shape.
	/// </summary>
	protected const float MainPartWidth             = 149.6f;
	protected const float MainPartHeight            = 29.6f;
	protected const float MainTextTopAlign          = 5.0f;
	protected const float MainTextNumberSpacing     = 15.0f;
	protected const float MainTextSymbolSpacing     = 16.0f;

	// Size parameters.
	protected static readonly Rectangle DefaultPaintRect = new Rectangle(
		0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);
	protected static readonly RectangleF DefaultPaintRectF = new RectangleF(
		0, 0, DrawRegionWidth, DrawRegionHeight);
	protected static readonly SizeF SymbolSize = new SizeF(13, 21);
	protected static readonly SizeF DashSize = new SizeF(21, 17);

	protected BaseUgStencil() {
	}

	/// <summary>
	/// With the default Prepend order, points are scaled first and then translated. For example, a
	/// target at (10, 20) with width 304 gives scale 2, and design point (152, 32) lands at (314,
	/// 84). Only the width sets the scale, so a matching height relies on FixPaintRect having run
	/// first.
	/// </summary>
	protected static Matrix SetScale(Rectangle rect) {
		var scale = rect.Width/DrawRegionWidth;
		var result = new Matrix();

		if (rect.X != 0 || rect.Y != 0) {
			result.Translate(rect.X, rect.Y);
		}
		
		if (scale != 1.0f) {
			result.Scale(scale, scale);
		}

		return result;
	}

	/// <summary>
	/// Passes the design aspect ratio, 152 / 32 = 4.75, to the inherited overload.
	/// </summary>
	protected static void FixPaintRect(ref Rectangle targetRect) => 
		FixPaintRect(ref targetRect, DrawRegionWidth/DrawRegionHeight);
}
