/*
 * Holds the fixed geometry for a stencil drawn in an unscaled 100 × 61.8 space, plus the helpers
 * that map that space onto a caller's rectangle. FixPaintRect hands the ratio 1.618123, which is
 * 100 / 61.8, to the base class method. SetScale then builds a translate-and-scale matrix from the
 * resulting rectangle.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils
{
    internal abstract class BaseTwoLinesEsStencil : BasePlateControlStencil
    {
        #region Constants

        /// <summary>
        /// The integer rectangle rounds the 61.8 height up to 62.
        /// </summary>
        protected static readonly Rectangle DefaultPaintRect = new(0, 0, 100, 62);
        protected static readonly RectangleF DefaultPaintRectF = new(0, 0, 100, 61.8f);

        protected static readonly SizeF LetterSize = new(12, 17);
        protected static readonly SizeF SymbolSize = new(13, 21);
        protected static readonly SizeF DashSize = new(24, 17);

        protected const float DrawRegionWidth = 100.0f;
        protected const float DrawRegionHeight = 61.8f;
        protected const float OuterRoundingRadius = 2.5f;
        protected const float InnerRoundingRadius = 1.5f;
        protected const float BorderSize = 1.2f;
        protected const float MainPartWidth = 97.6f;
        protected const float MainPartHeight = 59.4f;
        protected const float MainTextTopAlign = 5.5f;
        protected const float MainTextNumberSpacing = 15f;
        protected const float MainTextSymbolSpacing = 16f;
        protected const float SecondLineTopAlign = 34.5f;

        #endregion

        #region Public members

        /// <summary>
        /// The scale comes from the width alone, so the height must already match the ratio. For
        /// example, (10, 20, 200, 124) gives a scale of 2 and maps the drawing point (x, y) to (10
        /// + 2x, 20 + 2y).
        /// </summary>
        protected static Matrix SetScale(Rectangle rect) {
            float scale = rect.Width / DrawRegionWidth;
            Matrix matrix = new();
            if (rect.X != 0 || rect.Y != 0) {
                matrix.Translate(rect.X, rect.Y);
            }

            if (scale != 1) {
                matrix.Scale(scale, scale);
            }
            return matrix;
        }

        protected static void FixPaintRect(ref Rectangle targetRect) {
            BasePlateControlStencil.FixPaintRect(ref targetRect, 1.618123f);
        }

        #endregion
    }
}
