/*
 * Fixes the 120 by 59 unit region that two-row plates are drawn in and maps it onto a target
 * rectangle. FixPaintRect passes the roughly 2.03 aspect ratio (120 / 59) to the base helper.
 * SetScale translates to the target's origin and scales uniformly by its width over 120.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils
{
    internal abstract class TwoLinesAzStencil : BasePlateControlStencil
    {
        protected static Matrix SetScale(Rectangle rect)
        {
            // A 240-pixel-wide target gives scale 2, applied to both axes.
            float scale = rect.Width / DrawRegionWidth;
            Matrix matrix = new Matrix();
            if (rect.X != 0 || rect.Y != 0)
            {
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

        protected const float DrawRegionWidth = 120f;
        protected const float DrawRegionHeight = 59f;

        protected const float OuterRoundingRadius = 2.5f;
        protected const float InnerRoundingRadius = 1.5f;
        protected const float BorderSize = 1.2f;

        protected const float MainPartWidth = DrawRegionWidth - BorderSize * 2;
        /// <summary>
        /// Panel inside the 1.2-unit border: 117.6 by 56.6 units.
        /// </summary>
        protected const float MainPartHeight = DrawRegionHeight - BorderSize * 2;

        protected const float MainTextTopAlign = 3;
        protected const float MainTextNumberSpacing = 15f;
        protected const float MainTextSymbolSpacing = 16f;

        /// <summary>
        /// The lower row starts 26 units below the upper one. A 21-unit-high digit on the top row
        /// therefore ends at 24, leaving a 5-unit gap.
        /// </summary>
        protected const float SecondLineTopAlign = 29f;

        // 120x59, Glyph width 14x17, SmallGlyph width 9x14

        protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);
        protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);
        protected static readonly SizeF LetterSize = new SizeF(14, 17);
        protected static readonly SizeF SymbolSize = new SizeF(13, 21);
        protected static readonly SizeF SmallSymbolSize = new SizeF(9, 14);
        protected static readonly SizeF DashSize = new SizeF(21, 17);
    }
}
