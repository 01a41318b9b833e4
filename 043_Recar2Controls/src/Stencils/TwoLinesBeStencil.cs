/*
 * Defines the 100 x 59 design space, sizes and offsets used by the two-line stencil, and the
 * transform that fits that space onto a target rectangle.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils
{
    /// <summary>
    /// Работает на основе <see cref="BasePlateControl"/>
    /// </summary>
    abstract class TwoLinesBeStencil : BasePlateControlStencil
    {
        protected static readonly Rectangle DefaultPaintRect = new Rectangle( 0, 0, 100, 59 );

        protected static readonly RectangleF DefaultPaintRectF = new RectangleF( 0, 0, 100, 59 );

        protected TwoLinesBeStencil()
        {
        }

        protected const float DrawRegionWidth = 100;
        protected const float DrawRegionHeight = 59;

        protected const float OuterRoundingRadius = 2.5f;
        protected const float InnerRoundingRadius = 1.5f;

        protected const float BorderSize = 1.2f;

        protected const float MainPartWidth = 100 - ( BorderSize * 2 );
        /// <summary>
        /// Inside the 1.2 border: 97.6 x 56.6.
        /// </summary>
        protected const float MainPartHeight = DrawRegionHeight - ( BorderSize * 2 );

        protected const float MainTextTopAlign = 5f;
        protected const float MainTextSpacing = 15f;
        /// <summary>
        /// The lower line starts 32 units down, below upper-line rectangles that run from 5 to 26
        /// with their height of 21.
        /// </summary>
        protected const float SecondLineTopAlign = 32f;

        protected static readonly SizeF LetterSize = new SizeF(14, 17);
        protected static readonly SizeF SymbolSize = new SizeF(13, 21);
        protected static readonly SizeF SmallSymbolSize = new SizeF(9, 14);
        protected static readonly SizeF DashSize = new SizeF(21, 17);

        protected static Matrix SetScale( Rectangle rect )
        {
            // The factor follows the width only and applies to both axes, e.g. a 200-wide target
            // gives 2, so the 59 design units of height become 118 pixels.
            var scale = rect.Width / DrawRegionWidth;
            var result = new Matrix();

            if ( rect.X != 0 || rect.Y != 0 )
            {
                result.Translate( rect.X, rect.Y );
            }

            if ( scale != 1f )
            {
                result.Scale( scale, scale );
            }

            return result;
        }

        protected static void FixPaintRect(ref Rectangle targetRect)
        {
            // 1.6949153 is about DrawRegionWidth / DrawRegionHeight, 100 / 59.
            FixPaintRect(ref targetRect, 1.6949153f);
        }
    }
}
