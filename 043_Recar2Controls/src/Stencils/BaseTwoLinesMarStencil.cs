/*
 * Provides the 100×61.8 drawing space, rounding, alignment and glyph-size constants for two-line
 * stencils, with the same fit-then-scale helpers as the single-line base. The inner part inset by
 * 1.2 fills it exactly (1.2 + 97.6 + 1.2 = 100, 1.2 + 59.4 + 1.2 = 61.8), and SecondLineTopAlign
 * gives the lower row's top.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Dalledor;

namespace Recar2.Controls.Stencils {
	internal abstract class BaseTwoLinesMarStencil: BasePlateControlStencil {

		protected const float DrawRegionWidth = 100;
		protected const float DrawRegionHeight = 61.8f;

		protected const float OuterRoundingRadius = 2.5f;
		protected const float InnerRoundingRadius = 1.5f;
		protected const float BorderSize = 1.2f;

		protected const float MainPartWidth = 97.6f;
		protected const float MainPartHeight = 59.399998f;

		protected const float MainTextTopAlign = 5.5f;
		protected const float MainTextNumberSpacing = 15;
		protected const float MainTextSymbolSpacing = 16;

		protected const float SecondLineTopAlign = 34.5f;

		/// <summary>
		/// The integer rectangle rounds the height to 62, while DefaultPaintRectF keeps 61.8.
		/// </summary>
		protected static readonly Rectangle DefaultPaintRect = new(0, 0, (int)DrawRegionWidth, (int)Math.Round(DrawRegionHeight));
		protected static readonly RectangleF DefaultPaintRectF = new(0, 0, DrawRegionWidth, DrawRegionHeight);
		protected static readonly SizeF LetterSize = new(12, 17);
		protected static readonly SizeF SymbolSize = new(13, 21);
		protected static readonly SizeF DashSize = new(24, 17);
		protected static readonly SizeF ArabicSymbolSize = new(14, 21);

		protected BaseTwoLinesMarStencil() {
		}

		/// <summary>
		/// A target 200 wide gives scale 2, so the 61.8 height maps to 123.6.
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

		protected static void FixPaintRect(ref Rectangle targetRect) {
			BasePlateControlStencil.FixPaintRect(ref targetRect, 100f/ 61.8f);
		}


	}
}
