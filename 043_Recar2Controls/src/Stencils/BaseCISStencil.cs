/*
 * Abstract base for single-row plate stencils. It fixes a 152 by 32 unit drawing region and builds
 * the matrix that maps this region onto a target rectangle, so derived painting code can work in
 * fixed coordinates.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils
{
    internal abstract class BaseCISStencil : BasePlateControlStencil
    {
        #region Protected constants

        protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, 152, 32);
        protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);

        protected static readonly SizeF LetterSize = new SizeF(14.0f, 17.0f);
        protected static readonly SizeF SymbolSize = new SizeF(13.0f, 21.0f);
        protected static readonly SizeF DashSize = new SizeF(21.0f, 17.0f);

        protected const float DrawRegionWidth = 152;
        protected const float DrawRegionHeight = 32f;
        // Дуга для внешнего прямоугольника.
        protected const float OuterRoundingRadius = 2.5f;

        // Дуга для внутреннего прямоугольника.
        protected const float InnerRoundingRadius = 1.5f;

        protected const float BorderSize = 1.2f;
        /// <summary>
        /// The main part is the region minus a BorderSize band on each side: 152 - 2 × 1.2 = 149.6
        /// and 32 - 2 × 1.2 = 29.6.
        /// </summary>
        protected const float MainPartWidth = 149.6f;
        protected const float MainPartHeight = 29.6f;
        protected const float MainTextTopAlign = 5.5f;
        protected const float MainTextSpacing = 15f;

        #endregion
        /// <summary>
        /// Scale comes from the width only, so the height follows it, and a 304-wide rect gives 2.
        /// Because Translate comes before Scale, a point is scaled first and then shifted to the
        /// rect's origin.
        /// </summary>
        protected static Matrix SetScale(Rectangle rect)
        {
            var scale = rect.Width / DrawRegionWidth;
            var transform = new Matrix();
            if (rect.X != 0 || rect.Y != 0)
            {
                transform.Translate(rect.X, rect.Y);
            }
            if (scale != 1.0F)
            {
                transform.Scale(scale, scale);
            }

            return transform;
        }

        protected static void FixPaintRect(ref Rectangle targetRect)
        {
            // Passes 4.75, which equals DrawRegionWidth / DrawRegionHeight (152 / 32), to the base
            // overload.
            FixPaintRect(ref targetRect, 4.75f);
        }
    }
}
