/*
 * Holds the fixed 152×32 drawing space, border, rounding and glyph-size constants that single-line
 * stencils paint in, and maps that space onto a target rectangle. FixPaintRect first fits the
 * target to the 152:32 aspect ratio, and SetScale then builds the transform that callers install
 * before painting in region units.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils {
	public abstract class BaseMarStencil : BasePlateControlStencil {

		protected const float DrawRegionWidth = 152;
		protected const float DrawRegionHeight = 32;

		protected const float OuterRoundingRadius = 2.5f;
		protected const float InnerRoundingRadius = 1.5f;
		protected const float BorderSize = 1.2f;

		protected const float MainPartWidth = 149.6f;
		protected const float MainPartHeight = 29.6f;

		protected const float MainTextTopAlign = 5.5f;
		protected const float MainTextNumberSpacing = 14;
		protected const float MainTextSymbolSpacing = 15;

		protected static readonly Rectangle DefaultPaintRect = new(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);
		protected static readonly RectangleF DefaultPaintRectF = new(0, 0, DrawRegionWidth, DrawRegionHeight);
		protected static readonly SizeF LetterSize = new(12, 17);
		protected static readonly SizeF SymbolSize = new(11, 21);
		protected static readonly SizeF DashSize = new(21, 17);
		protected static readonly SizeF ArabicSymbolSize = new(14, 21);

		protected BaseMarStencil() {
		}

		/// <summary>
		/// Scale comes from width alone, so a target 304 wide gives 2 and the 32-unit height
		/// becomes 64; both calls prepend, so points are scaled before the offset is added.
		/// </summary>
		protected static Matrix SetScale(Rectangle rect) {
			var scale = rect.Width / DrawRegionWidth;
			var r = new Matrix();
			if (rect.X != 0 || rect.Y != 0) {
				r.Translate(rect.X, rect.Y);
			}
			if (scale != 1f) {
				r.Scale(scale, scale);
			}
			return r;
		}

		/// <summary>
		/// The ratio passed on is 152 / 32 = 4.75.
		/// </summary>
		protected static void FixPaintRect(ref Rectangle targetRect) {
			BasePlateControlStencil.FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
		}


	}
}
