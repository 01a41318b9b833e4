/*
 * Fixes the 152 by 32 unit drawing space that single-line stencils paint in and maps it onto a
 * target rectangle. FixPaintRect hands the region's 4.75 aspect ratio to the base helper. SetScale
 * returns a matrix that lets derived classes draw in region units.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils
{
    internal abstract class BaseAzStencil : BasePlateControlStencil
    {
        protected static Matrix SetScale(Rectangle rect)
        {
            // rect.Width is an int divided by a float. A 304-pixel target gives scale 2, and a
            // 152-pixel one gives 1, which skips the Scale call.
            float scale = rect.Width / DrawRegionWidth;
            Matrix matrix = new Matrix();
            if (rect.X != 0 || rect.Y != 0)
            {
                // Translate and Scale both prepend, so a region point is scaled first and then
                // offset. This keeps rect.X and rect.Y in unscaled target pixels.
                matrix.Translate(rect.X, rect.Y);
            }

            if (scale != 1)
            {
                matrix.Scale(scale, scale);
            }

            return matrix;
        }

        protected static void FixPaintRect(ref Rectangle targetRect)
        {
            BasePlateControlStencil.FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
        }

        protected const float DrawRegionWidth = 152f;
        protected const float DrawRegionHeight = 32f;

        protected const float OuterRoundingRadius = 2.5f;
        protected const float InnerRoundingRadius = 1.5f;
        protected const float BorderSize = 1.2f;

        /// <summary>
        /// Inner panel after a 1.2-unit border on each side: 149.6 by 29.6 units.
        /// </summary>
        protected const float MainPartWidth = DrawRegionWidth - BorderSize * 2;
        protected const float MainPartHeight = DrawRegionHeight - BorderSize * 2;

        protected const float MainTextTopAlign = 5.5f;
        protected const float MainTextSpacing = 15f;

        protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);
        protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);
        protected static readonly SizeF LetterSize = new SizeF(14, 17);
        protected static readonly SizeF SymbolSize = new SizeF(13, 21);
        protected static readonly SizeF DashSize = new SizeF(21, 17);
    }
}
