/*
 * Shared layout constants and transform helpers for two-line stencils drawn on a 120×59 design
 * canvas. Subclasses render in these units, and SetScale maps them onto the target rectangle by
 * width.
 */
namespace Recar2.Controls.Stencils
{
    using System.Drawing;
    using System.Drawing.Drawing2D;

    internal abstract class TwoLinesQaStencil : BasePlateControlStencil
    {
        #region Константы и поля

        protected const float DrawRegionWidth = 120F;

        protected const float DrawRegionHeight = 59F;

        protected const float OuterRoundingRadius = 2.5F;

        protected const float InnerRoundingRadius = 1.5F;

        protected const float BorderSize = 1.2f;

        protected const float MainPartWidth = 117.6f;

        protected const float MainPartHeight = 56.6f;

        /// <summary>
        /// The first glyph row starts at y = 30, so the glyphs sit in the lower half of the
        /// 59-unit-high canvas.
        /// </summary>
        protected const float MainTextTopAlign = 30F;

        protected const float MainTextNumberSpacing = 15F;

        protected const float SecondLineTopAlign = 56f;

        protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, 120, 59);

        protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, 120, 59);

        protected static readonly SizeF LetterSize = new SizeF(14F, 17F);

        protected static readonly SizeF SymbolSize = new SizeF(13F, 21F);

        protected static readonly SizeF DashSize = new SizeF(21F, 17F);

        #endregion

        #region Методы

        /// <summary>
        /// Same mapping as the single-line stencils, but based on a 120-unit width. For example, a
        /// target width of 240 gives scale 2, and a target at (0,0) adds no translation.
        /// </summary>
        protected static Matrix SetScale(Rectangle rect)
        {
            var scale = rect.Width / DrawRegionWidth;
            var matrix = new Matrix();
            if (rect.X != 0 || rect.Y != 0)
            {
                matrix.Translate(rect.X, rect.Y);
            }
            if (scale != 1.0f)
            {
                matrix.Scale(scale, scale);
            }
            return matrix;
        }

        /// <summary>
        /// 2.0338984 is DrawRegionWidth / DrawRegionHeight (120 / 59), rounded to float precision.
        /// </summary>
        protected static void FixPaintRect(ref Rectangle targetRect)
        {
            FixPaintRect(ref targetRect, 2.0338984F);
        }

        #endregion
    }
}
