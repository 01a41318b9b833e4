/*
 * Holds the 152 x 32 design space and the layout constants for a plate stencil, and builds the
 * transform that maps that space onto a target rectangle.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils
{
    /// <summary>
    /// Работает на основе <see cref="BasePlateControl"/>
    /// </summary>
    public abstract class BaseBgStencil : BasePlateControlStencil
    {
        protected static readonly Rectangle DefaultPaintRect = new Rectangle( 0, 0, 152, 32 );

        protected static readonly RectangleF DefaultPaintRectF = new RectangleF( 0, 0, DrawRegionWidth, DrawRegionHeight );

        protected BaseBgStencil()
        {
        }

        protected const float DrawRegionWidth = 152;
        protected const float DrawRegionHeight = 32;

        protected const float OuterRoundingRadius = 2.5f;
        protected const float InnerRoundingRadius = 1.5f;

        protected const float BorderSize = 1.2f;

        /// <summary>
        /// 152 - 2 * 1.2 = 149.6 wide and 32 - 2.4 = 29.6 high, the area inside the border.
        /// </summary>
        protected const float MainPartWidth = 152 - ( BorderSize * 2 );
        protected const float MainPartHeight = 32 - ( BorderSize * 2 );

        protected const float MainTextTopAlign = 5.5f;
        protected const float MainTextNumberSpacing = 15f;
        protected const float MainTextSymbolSpacing = 16f;

        protected static readonly SizeF LetterSize = new SizeF(14, 17);
        protected static readonly SizeF SymbolSize = new SizeF(13, 21);
        protected static readonly SizeF DashSize = new SizeF(21, 17);

        /// <summary>
        /// Example: a target at (10, 20) that is 304 wide gives scale 2. The scale is prepended, so
        /// the design point (152, 32) is scaled to (304, 64) and then moved to (314, 84). Each step
        /// is skipped when the origin is zero or the scale is exactly 1.
        /// </summary>
        protected static Matrix SetScale( Rectangle rect )
        {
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
            // 4.75 is DrawRegionWidth / DrawRegionHeight, 152 / 32.
            FixPaintRect(ref targetRect, 4.75f);
        }
    }
}
