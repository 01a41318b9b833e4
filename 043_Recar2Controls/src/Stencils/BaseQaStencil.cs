/*
 * Defines the fixed 152 by 32 design space that derived plate stencils draw in, along with its
 * border inset, corner radii, glyph box sizes and a red fill brush. BaseQaStencilImpl's Draw first
 * passes the target rectangle to FixPaintRect and then installs the matrix from SetScale, so every
 * later shape can use these constant coordinates.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils
{
    internal abstract class BaseQaStencil : BasePlateControlStencil
    {
        protected const float DrawRegionWidth = 152.0F;
        protected const float DrawRegionHeight = 32.0F;
        protected const float OuterRoundingRadius = 2.50F;
        protected const float InnerRoundingRadius = 1.50F;

        protected const float BorderSize = 1.2F;
        protected const float MainPartWidth = DrawRegionWidth - 2.0F * BorderSize;
        protected const float MainPartWidthRegion = 30.4F;
        protected const float MainPartHeight = DrawRegionHeight - 2.0F * BorderSize;
        protected const float MainTextTopAlign = 5.0F;
        protected const float MainTextNumberSpacing = 15.0F;
        protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int) DrawRegionWidth, (int) DrawRegionHeight);
        protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0F, 0F, DrawRegionWidth, DrawRegionHeight);
        protected static readonly SizeF SymbolSize = new SizeF(13.0F, 21.0F);
        protected static readonly SizeF DashSize = new SizeF(21.0F, 17.0F);

        protected static Brush RedBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(224, 2, 23));

        protected BaseQaStencil()
        {
        }

        /// <summary>
        /// Scale comes from the width alone: a 304-wide rect gives s = 304 / 152 = 2. Matrix
        /// operations prepend by default, so points are scaled first and then shifted by rect.X and
        /// rect.Y, and the offset itself is not scaled.
        /// </summary>
        protected static Matrix SetScale(Rectangle rect)
        {
            // ReSharper disable once RedundantCast
            var s = (float) rect.Width / DrawRegionWidth;
            var m = new Matrix();

            if(rect.X != 0 || rect.Y !=0)
                m.Translate(rect.X, rect.Y);
            if (s != 1)
                m.Scale(s, s);

            return m;
        }

        protected static void FixPaintRect(ref Rectangle targetRect)
        {
            // Passes the design aspect ratio, 152 / 32 = 4.75, to the two-argument overload.
            FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
        }
    }
}
