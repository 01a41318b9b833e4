/*
 * Holds the fixed geometry of a single-line plate drawn in a 152 by 32 unit region, and maps that
 * region onto a caller's rectangle. Derived stencils draw in these units. SetScale builds the
 * matrix that moves and scales them. FixPaintRect passes the region's width-to-height ratio, 152 /
 * 32 = 4.75, to the base class.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Dalledor.Verify;

namespace Recar2.Controls.Stencils
{
	public abstract class BaseChStencil : BasePlateControlStencil
	{
		protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, 152, 32);
		protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);
		protected static readonly SizeF LetterSize = new SizeF(14.0f, 17.0f);
		protected static readonly SizeF SymbolSize = new SizeF(13.0f, 21.0f);
		protected static readonly SizeF DashSize = new SizeF(21.0f, 17.0f);

		protected const float DrawRegionWidth = 152.0f;
		protected const float DrawRegionHeight = 32.0f;
		protected const float OuterRoundingRadius = 2.5f;
		protected const float InnerRoundingRadius = 1.5f;

		protected const float BorderSize = 1.2f;
		/// <summary>
		/// The border width comes off both sides: 152 - 2 × 1.2 = 149.6 for the width, and 32 - 2.4
		/// = 29.6 for the height below.
		/// </summary>
		protected const float MainPartWidth = 149.6f;
		protected const float MainPartHeight = 29.6f;
		protected const float MainTextTopAlign = 5.5f;
		protected const float MainTextNumberSpacing = 15.0f;
		protected const float MainTextSymbolSpacing = 16.0f;

		protected BaseChStencil()
		{
		}

		protected static Matrix SetScale(Rectangle rect)
		{
			var scale = rect.Width / DrawRegionWidth;

			Matrix transform = new Matrix();
			if (rect.X != 0 || rect.Y != 0) {
				transform.Translate(rect.X, rect.Y);
			}

			if (scale != 1.0f) {
				transform.Scale(scale, scale);
			}

			return transform;
		}

		protected static void FixPaintRect(ref Rectangle targetRect)
		{
			FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
		}
	}
}
