/*
 * Holds the fixed geometry of a two-line plate drawn in an 81.5 by 59 unit region. It also carries
 * the same scaling helpers as the single-line base, keyed to this region: SetScale maps a target
 * width onto 81.5 units, and FixPaintRect passes the ratio 81.5 / 59.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Dalledor.Verify;

namespace Recar2.Controls.Stencils
{	
	internal abstract class TwoLinesByStencil : BasePlateControlStencil
	{
		/// <summary>
		/// The integer rectangle rounds the 81.5 width up to 82.
		/// </summary>
		protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, 82, 59);
		protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, 81.5f, 59.0f);
		protected static readonly SizeF SymbolSize = new SizeF(13.0f, 21.0f);
		protected static readonly SizeF DashSize = new SizeF(21.0f, 17.0f);

		protected const float DrawRegionWidth = 81.5f;
		protected const float DrawRegionHeight = 59.0f;
		protected const float OuterRoundingRadius = 2.5f;
		protected const float InnerRoundingRadius = 1.5f;

		protected const float BorderSize = 1.2f;
		/// <summary>
		/// 81.5 - 2 × 1.2 = 79.1 inside the border; the height below is 59 - 2.4 = 56.6.
		/// </summary>
		protected const float MainPartWidth = 79.1f;
		protected const float MainPartWidthWithRegion = 59.0875f;
		protected const float MainPartHeight = 56.6f;

		protected const float MainTextTopAlign = 5.0f;
		protected const float SmallTextTopAlign = 9.0f;
		protected const float MainTextNumberSpacing = 15.0f;
		protected const float MainTextSymbolSpacing = 16.0f;
		// Y - координата второй строки.
		protected const float SecondLineTopAlign = 33.0f;

		protected const float FlagLeftOffset = 8.2f;

		protected const float RegionHeight = 28.866f;
		protected const float RegionWidth = 31.64f;
		protected const float RegionTopOffset = 28.866f;
		protected const float zoneAcr = 3.5f;


		protected const float SeparatorLineYstartX = 31.64f;
		protected const float SeparatorLineYstartY = 57.80f;

		protected const float SeparatorLineYendX = 31.64f;
		protected const float SeparatorLineYendY = 32.165997f;




		protected TwoLinesByStencil()
		{
		}

		/// <summary>
		/// Example: a 163-pixel-wide target gives a scale of 163 / 81.5 = 2, and an origin at (0,
		/// 0) adds no translation.
		/// </summary>
		protected static Matrix SetScale(Rectangle rect)
		{
			var scale = rect.Width / DrawRegionWidth;

			Matrix transform = new Matrix();
			// Matrix calls prepend by default, so points are scaled before this translation, and
			// rect.X and rect.Y stay unscaled pixel offsets.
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
