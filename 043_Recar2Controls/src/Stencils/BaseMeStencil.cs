/*
 * Defines the 152 by 32 unit drawing space for single-line stencils and maps a target rectangle
 * onto it. FixPaintRect passes the 152:32 aspect ratio to the inherited overload. SetScale then
 * builds a matrix that places these units inside the rectangle.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils;

public abstract class BaseMeStencil : BasePlateControlStencil
{
	#region Constants
	protected const float DrawRegionWidth = 152;
	protected const float DrawRegionHeight = 32;

	protected const float OuterRoundingRadius = 2.5f;
	protected const float InnerRoundingRadius = 1.5f;

	protected const float BorderSize = 1.2f;
	/// <summary>
	/// Leaves a 1.2 border on each side, so the inner area is 149.6 by 29.6.
	/// </summary>
	protected const float MainPartWidth = DrawRegionWidth - 2 * BorderSize;
	protected const float MainPartHeight = DrawRegionHeight - 2 * BorderSize;

	protected const float MainTextTopAlign = 5.5f;
	protected const float MainTextNumberSpacing = 15;
	protected const float MainTextSymbolSpacing = 16;
	#endregion

	#region Rectangles
	protected static readonly Rectangle DefaultPaintRect = new(0, 0, 152, 32);
	protected static readonly RectangleF DefaultPaintRectF = new(0, 0, DrawRegionWidth, DrawRegionHeight);

	protected static readonly SizeF LetterSize = new(14f, 17f);
	protected static readonly SizeF SymbolSize = new(13f, 21f);
	protected static readonly SizeF DashSize = new(21f, 17f);
	#endregion

	#region Helper methods
	protected static Matrix SetScale(Rectangle rect)
	{
		// Only the width sets the zoom, and the same zoom is used on both axes. A 304-wide
		// rectangle gives a zoom of 2.
		float zoom = rect.Width / DrawRegionWidth;

		// Transform (aka scale & translate) image
		var matrix = new Matrix();
		if (rect.X != 0 || rect.Y != 0)
		{
			matrix.Translate(rect.X, rect.Y);
		}

		if (zoom != 1)
		{
			// Scale is prepended after Translate, so points are scaled first and then moved. With
			// zoom 2 at origin (10, 5), point (1, 1) lands at (12, 7).
			matrix.Scale(zoom, zoom);
		}

		return matrix;
	}

	protected static void FixPaintRect(ref Rectangle targetRect)
		=> FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
	#endregion
}
