using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils {
	/// <summary>
	/// Represents a base class for hungarian stencils.
	/// </summary>
	public abstract class BaseHuStencil : BasePlateControlStencil {
		/// <summary>
		/// The draw region width.
		/// </summary>
		protected const float DrawRegionWidth = 152;

		/// <summary>
		/// The draw region height.
		/// </summary>
		protected const float DrawRegionHeight = 32;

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
		protected const float MainPartWidth = 149.6F;

		/// <summary>
		/// The main part height.
		/// </summary>
		protected const float MainPartHeight = 29.6F;

		/// <summary>
		/// Top align for the main text.
		/// </summary>
		protected const float MainTextTopAlign = 5.5F;

		/// <summary>
		/// Next number spacing for the main text.
		/// </summary>
		protected const float MainTextNumberSpacing = 15F;

		/// <summary>
		/// Next symbol spacing for the main text.
		/// </summary>
		protected const float MainTextSymbolSpacing = 16F;

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseHuStencil"/> class.
		/// </summary>
		protected BaseHuStencil() {
		}

		/// <summary>
		/// Sets the scale matrix needed for rendering using the specified rectangle.
		/// </summary>
		/// <param name="rect">A rectangle.</param>
		/// <returns>A matrix.</returns>
		protected static Matrix SetScale(Rectangle rect) {
			// The same width-only scaling as the Hong Kong base, over a 152-unit region. For
			// example, a width of 304 gives a scale of 2.
			float scale = (float)rect.Width / DrawRegionWidth;
			var res = new Matrix();
			// Scaling is applied after the translate call, so with the default prepend order the
			// offset stays in device units.
			if (rect.X != 0 || rect.Y != 0) {
				res.Translate(rect.X, rect.Y);
			}
			if (scale != 1f) {
				res.Scale(scale, scale);
			}
			return res;
		}

		/// <summary>
		/// Fixes the specified rectangle to provide right rendering regardless on outer rounding borders.
		/// </summary>
		/// <param name="targetRect">A rectangle.</param>
		protected static void FixPaintRect(ref Rectangle targetRect) {
			// Forces the 152:32 ratio, which is 4.75. The border of 1.2 + 149.6 + 1.2 = 152 by 1.2
			// + 29.6 + 1.2 = 32 fills the region exactly.
			FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
		}

		/// <summary>
		/// A sample plate size.
		/// </summary>
		protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);

		/// <summary>
		/// A sample plate size.
		/// </summary>
		protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);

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
	}
}
