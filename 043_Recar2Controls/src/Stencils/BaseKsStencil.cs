/*
 * Shared layout constants and transform helpers for stencils drawn on a 152×32 design canvas.
 * Subclasses render in these design units, and the matrix from SetScale maps them onto the real
 * target rectangle.
 */
namespace Recar2.Controls.Stencils
{
    using System.Drawing;
    using System.Drawing.Drawing2D;

    internal abstract class BaseKsStencil : BasePlateControlStencil
    {
        #region Константы и поля

        protected const float DrawRegionWidth = 152f;

        protected const float DrawRegionHeight = 32f;

        protected const float OuterRoundingRadius = 2.5f;

        protected const float InnerRoundingRadius = 1.5f;

        protected const float BorderSize = 1.2f;

        protected const float MainPartWidth = 149.6f;

        protected const float MainPartHeight = 29.6f;

        protected const float MainTextTopAlign = 5.5f;

        protected const float MainTextNumberSpacing = 14.8f;

        protected const float MainTextSymbolSpacing = 18f;

        protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, 152, 32);

        protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);

        protected static readonly SizeF LetterSize = new SizeF(14F, 17F);

        protected static readonly SizeF SymbolSize = new SizeF(13F, 21F);

        protected static readonly SizeF DashSize = new SizeF(21f, 17F);

        protected static readonly SizeF SymbolSizeNarrow = new SizeF(11F, 21F);

        #endregion

        #region Методы

        /// <summary>
        /// Builds a design-to-target matrix from the rectangle's width alone, so the aspect ratio
        /// is kept. Scale is prepended after Translate (the GDI+ default order), so points are
        /// scaled first and then moved. For example, a rect of (100,50,304,64) gives scale 2, and
        /// design point (10,0) becomes (120,50).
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
        /// Passes 4.75 to the base overload; 4.75 equals DrawRegionWidth / DrawRegionHeight (152 /
        /// 32).
        /// </summary>
        protected static void FixPaintRect(ref Rectangle targetRect)
        {
            FixPaintRect(ref targetRect, 4.75F);
        }

        #endregion
    }
}
