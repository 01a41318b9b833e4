/*
 * Sets the fixed geometry of a 152 by 32 unit plate drawing region (glyph sizes, corner radii,
 * border width and text offsets) for subclasses that draw in those units. SetScale turns a target
 * rectangle into a matrix that moves to the rectangle's origin and scales evenly by its width over
 * 152. FixPaintRect passes the region's aspect ratio to the base-class overload.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils
{
    internal abstract class BaseCzStencil : BasePlateControlStencil
    {
        protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);
        protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0f, 0f, DrawRegionWidth, DrawRegionHeight);
        protected static readonly SizeF LetterSize = new SizeF(14f, 17f);
        protected static readonly SizeF SymbolSize = new SizeF(13f, 21f);
        protected static readonly SizeF DashSize = new SizeF(21f, 17f);

        protected const float DrawRegionWidth = 152f;
        protected const float DrawRegionHeight = 32f;

        protected const float OuterRoundingRadius = 2.5f;
        protected const float InnerRoundingRadius = 1.5f;

        protected const float BorderSize = 1.2f;

        protected const float MainPartWidth = 149.6f;
        protected const float MainPartHeight = 29.6f;

        protected const float MainTextTopAlign = 5.5f;
        protected const float MainTextNumberSpacing = 15f;
        protected const float MainTextSymbolSpacing = 18f;

        protected BaseCzStencil()
        {
        }

        protected static Matrix SetScale(Rectangle rect)
        {
            // Width alone sets the factor for both axes; a 304-wide target gives 2, so the 32-unit
            // height becomes 64.
            float scale = (float)rect.Width / DrawRegionWidth;
            var matrix = new Matrix();
            if ((rect.X != 0) || (rect.Y != 0))
            {
                // Scale is prepended after this, so points are scaled first and then shifted, and
                // the offset stays in target pixels.
                matrix.Translate(rect.X, rect.Y);
            }

            if (scale != 1f)
            {
                matrix.Scale(scale, scale);
            }

            return matrix;            
        }

        /// <summary>
        /// Passes 152 / 32 = 4.75 as the ratio.
        /// </summary>
        protected static void FixPaintRect(ref Rectangle targetRect) => FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
    }
}
