/*
 * Holds the same 152 by 32 region geometry and mapping as the single-line Az base, differing only
 * in a 14.5-unit text spacing. FixPaintRect passes the 4.75 aspect ratio on, and SetScale maps
 * region units onto the target rectangle.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils
{
    internal abstract class BaseBeStencil : BasePlateControlStencil
    {
        protected static Matrix SetScale(Rectangle rect)
        {
            // Int width over float region width: a 76-pixel target gives scale 0.5.
            float scale = rect.Width / DrawRegionWidth;
            Matrix matrix = new Matrix();
            if (rect.X != 0 || rect.Y != 0)
            {
                // Both Translate and Scale prepend, so points are scaled before the offset is
                // added, and the offset stays in target pixels.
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
        /// 152 minus two 1.2-unit borders gives 149.6; the height works out the same way to 29.6.
        /// </summary>
        protected const float MainPartWidth = DrawRegionWidth - BorderSize * 2;
        protected const float MainPartHeight = DrawRegionHeight - BorderSize * 2;

        protected const float MainTextTopAlign = 5.5f;
        protected const float MainTextSpacing = 14.5f;

        protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);
        protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);
        protected static readonly SizeF LetterSize = new SizeF(14, 17);
        protected static readonly SizeF SymbolSize = new SizeF(13, 21);
        protected static readonly SizeF DashSize = new SizeF(21, 17);
    }
}
