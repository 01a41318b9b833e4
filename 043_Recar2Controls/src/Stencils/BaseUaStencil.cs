/*
 * Sets the same 152×32 design space and scaling transform as BaseTrStencil but with a 1.3 border.
 * It also adds metrics for a smaller second text row and small letters. SetScale scales uniformly
 * by width/152 after offsetting to the rectangle's origin, and FixPaintRect passes the same 4.75
 * argument to the base class.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Dalledor.Framework;
using Dalledor.Verify;

namespace Recar2.Controls.Stencils
{
	internal abstract class BaseUaStencil : BasePlateControlStencil
	{
		protected const float DrawRegionWidth = 152; // px
		protected const float DrawRegionHeight = 32; // px
		protected const float OuterRoundingRadius = 2.5f;
		protected const float InnerRoundingRadius = 1.5f;
		protected const float BorderSize = 1.3f;
		/// <summary>
		/// 152 − 2.6 = 149.4: the border is taken off both sides.
		/// </summary>
		protected const float MainPartWidth = DrawRegionWidth - 2.6f;  // BorderSize * 2
		protected const float MainPartHeight = DrawRegionHeight - 2.6f;  // BorderSize * 2
		protected const float MainTextTopAlign = 5.5f;
		protected const float MainTextNumberSpacing = 15f;
		protected const float MainTextSymbolSpacing = 16f;
		protected const float RegionTopAlign = 16f;
		protected const float RegionNumberSpacing = 7.5f;
		protected const float SmallTextTopAlign = 9.5f;

		protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);
		protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);

		protected static readonly SizeF LetterSize = new SizeF(13.5f, 17f);
		protected static readonly SizeF SymbolSize = new SizeF(14f, 21f);
		protected static readonly SizeF DashSize = new SizeF(17f + 4f, 17f);
		protected static readonly SizeF RegionSize = new SizeF(7f, 11f);
		protected static readonly SizeF SmallLetterSize = new SizeF(12f, 16f);

		protected BaseUaStencil()
		{
		}

		/// <summary>
		/// Points are scaled first and then offset, because Matrix prepends by default; a 76-wide
		/// rect gives sx = 0.5.
		/// </summary>
		protected static Matrix SetScale(Rectangle rect)
		{
			var sx = rect.Width / DrawRegionWidth;

			var tx = new Matrix();

			if (rect.X != 0 || rect.Y != 0)
				tx.Translate(rect.X, rect.Y);

			// Identity steps are skipped, so a rect at (0, 0) with width 152 yields an identity
			// matrix.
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
