/*
 * Sets the geometry of a 100 by 61.8 unit region for stencils that draw two rows of text, plus
 * helpers that fit the region to a target. SetScale builds a matrix that moves to the target's
 * origin and scales evenly by target width over 100. FixPaintRect passes the region's aspect ratio
 * to the base-class overload.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils
{
    internal abstract class BaseTwoLinesCISStencil : BasePlateControlStencil
    {
        /// <summary>
        /// The integer rectangle rounds the 61.8 height up to 62, while the float version keeps
        /// 61.8.
        /// </summary>
        protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth, 62);
        protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0f, 0f, DrawRegionWidth, 61.8f);
        protected static readonly SizeF LetterSize = new SizeF(12f, 17f);
        protected static readonly SizeF SymbolSize = new SizeF(13f, 21f);
        protected static readonly SizeF DashSize = new SizeF(24f, 17f);

        protected const float DrawRegionWidth = 100f;
        protected const float DrawRegionHeight = 61.8f;

        protected const float OuterRoundingRadius = 2.5f;
        protected const float InnerRoundingRadius = 1.5f;

        protected const float BorderSize = 1.2f;

        /// <summary>
        /// The region minus BorderSize on each side: 100 − 2 × 1.2 = 97.6 and 61.8 − 2 × 1.2 =
        /// 59.4.
        /// </summary>
        protected const float MainPartWidth = 97.6f;
        protected const float MainPartHeight = 59.399998f;

        protected const float MainTextTopAlign = 5.5f;
        protected const float MainTextSpacing = 15f;

        /// <summary>
        /// The first row starts at 5.5 and its 21-high SymbolSize ends at 26.5, so the second row
        /// at 34.5 leaves a gap below it.
        /// </summary>
        protected const float SecondLineTopAlign = 34.5f;

        protected BaseTwoLinesCISStencil()
        {
        }

        protected static Matrix SetScale(Rectangle rect)
        {
            // A 200-wide target gives 2 for both axes, so the 61.8 height maps to 123.6.
            float scale = (float)rect.Width / DrawRegionWidth;
            var matrix = new Matrix();
            if ((rect.X != 0) || (rect.Y != 0))
            {
                matrix.Translate(rect.X, rect.Y);
            }

            if (scale != 1f)
            {
                matrix.Scale(scale, scale);
            }

            return matrix;            
        }

        /// <summary>
        /// Passes 100 / 61.8 ≈ 1.618 as the ratio.
        /// </summary>
        protected static void FixPaintRect(ref Rectangle targetRect) => FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
    }
}
