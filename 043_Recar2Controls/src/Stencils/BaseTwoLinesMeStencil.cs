/*
 * Defines the two-line plate space of 100 by 61.8 units, with a second line starting at y 34.5. It
 * also defines a narrower 70-unit variant that shares the same height. SetScale and FixPaintRect
 * work as in the single-line base, except that both use the 100-unit width and the 100:61.8 ratio,
 * including for the narrower variant.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Numerics;
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils;

internal abstract class BaseTwoLinesMeStencil : BasePlateControlStencil
{
	#region Constants
	protected const float DrawRegionWidth = 100f;
	protected const float DrawRegionHeight = 61.8f;

	protected const float MotoDrawRegionWidth = 70f;

	protected const float OuterRoundingRadius = 2.5f;
	protected const float InnerRoundingRadius = 1.5f;

	protected const float BorderSize = 1.2f;
	protected const float MainPartWidth = DrawRegionWidth - 2 * BorderSize;
	protected const float MainPartHeight = DrawRegionHeight - 2 * BorderSize;

	/// <summary>
	/// 70 minus two 1.2 borders gives 67.6.
	/// </summary>
	protected const float MotoPartWidth = MotoDrawRegionWidth - 2 * BorderSize;

	protected const float MainTextTopAlign = 5.5f;
	protected const float MainTextNumberSpacing = 15;
	protected const float MainTextSymbolSpacing = 16;
	protected const float SecondLineTopAlign = 34.5f;
	#endregion

	#region Rectangles
	/// <summary>
	/// The integer height 62 rounds the float height of 61.8.
	/// </summary>
	protected static readonly Rectangle DefaultPaintRect = new(0, 0, 100, 62);
	protected static readonly RectangleF DefaultPaintRectF = new(0, 0, DrawRegionWidth, DrawRegionHeight);

	protected static readonly Rectangle MotoPaintRect = new(0, 0, 70, 62);
	protected static readonly RectangleF MotoPaintRectF = new(0, 0, MotoDrawRegionWidth, DrawRegionHeight);

	protected static readonly SizeF LetterSize = new(12f, 17f);
	protected static readonly SizeF SymbolSize = new(13f, 21f);
	protected static readonly SizeF DashSize = new(24f, 17f);
	#endregion

	#region Helper methods
	protected static Matrix SetScale(Rectangle rect)
	{
		// A rectangle 200 wide gives a zoom of 2. At origin (X, Y), the second-line point (10,
		// 34.5) lands at (X + 20, Y + 69).
		float zoom = rect.Width / DrawRegionWidth;

		// Transform (aka scale & translate) image
		var matrix = new Matrix();
		if (rect.X != 0 || rect.Y != 0)
		{
			matrix.Translate(rect.X, rect.Y);
		}

		if (zoom != 1)
		{
			matrix.Scale(zoom, zoom);
		}

		return matrix;
	}

	protected static void FixPaintRect(ref Rectangle targetRect)
		=> FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
	#endregion
}
