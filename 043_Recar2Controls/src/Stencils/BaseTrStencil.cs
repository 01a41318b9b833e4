/*
 * Defines a fixed 152×32 design space, with its border, rounding and glyph metrics, for the plate
 * stencils derived from it, and the transform that maps that space onto a target rectangle.
 * SetScale offsets to the rectangle's origin and scales uniformly by width/152, so the height
 * follows the width rather than the rectangle's own height.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Dalledor.Framework;
using Dalledor.Verify;

namespace Recar2.Controls.Stencils
{
	internal abstract class BaseTrStencil : BasePlateControlStencil
	{
		protected const float DrawRegionWidth = 152; // px
		protected const float DrawRegionHeight = 32; // px
		protected const float OuterRoundingRadius = 2.5f;
		protected const float InnerRoundingRadius = 1.5f;
		protected const float BorderSize = 1.2f;
		/// <summary>
		/// 152 − 2.4 = 149.6: the border is taken off both sides.
		/// </summary>
		protected const float MainPartWidth = DrawRegionWidth - 2.4f;  // BorderSize * 2
		protected const float MainPartHeight = DrawRegionHeight - 2.4f;  // BorderSize * 2
		protected const float MainTextTopAlign = 5.5f;
		protected const float MainTextNumberSpacing = 15f;
		protected const float MainTextSymbolSpacing = 18f;

		protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);
		protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);

		protected static readonly SizeF LetterSize = new SizeF(14f, 17f);
		protected static readonly SizeF SymbolSize = new SizeF(13f, 21f);
		protected static readonly SizeF DashSize = new SizeF(17f + 4f, 17f);

		protected BaseTrStencil()
		{
		}

		/// <summary>
		/// Matrix operations prepend by default, so points are scaled first and then offset,
		/// keeping rect.X and rect.Y in unscaled target pixels; a 304-wide rect gives sx = 2.
		/// </summary>
		protected static Matrix SetScale(Rectangle rect)
		{
			var sx = rect.Width / DrawRegionWidth;

			var tx = new Matrix();

			if (rect.X != 0 || rect.Y != 0)
				tx.Translate(rect.X, rect.Y);

			if (sx != 1f)
				tx.Scale(sx, sx);

			return tx;
		}
		protected static void FixPaintRect(ref Rectangle targetRect)
		{
			BasePlateControlStencil.FixPaintRect(ref targetRect, 4.75f);
		}
	}
}
