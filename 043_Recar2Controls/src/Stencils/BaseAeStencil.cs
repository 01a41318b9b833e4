/*
 * Shared geometry for Ae stencils. Every size is in a fixed 152x32 drawing space, and SetScale
 * maps that space onto the target with one uniform scale taken from the width.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils
{
    internal abstract class BaseAeStencil : BasePlateControlStencil
    {
        protected static Brush RedBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(224, 2, 23));

        protected const float DrawRegionWidth = 152f;
        protected const float DrawRegionHeight = 32f;

        protected const float OuterRoundingRadius = 2.5f;
        protected const float InnerRoundingRadius = 1.5f;

        /// <summary>
        /// The insets add up: 1.2 + 149.6 + 1.2 = 152 and 1.2 + 29.6 + 1.2 = 32. With a region, the
        /// main part ends at 31.6 and the region spans 31.8 to 150.8.
        /// </summary>
        protected const float BorderSize = 1.2f;
        protected const float MainPartWidth = 149.6f;
        protected const float MainPartWidthRegion = 30.4f;
        protected const float MainPartHeight = 29.6f;

        protected const float MainTextTopAlign = 5.0f;

        protected const float MainTextNumberSpacing = 15f;
        protected const float MainTextSymbolSpacing = 16f;

        protected const float RegionLeftOffset = 31.8f;
        protected const float RegionWidth = 119f;

        protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, 152, 32);
        protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);

        protected static readonly SizeF SymbolSize = new SizeF(13, 21);
        protected static readonly SizeF DashSize = new SizeF(21, 17);

        protected BaseAeStencil() { }

        /// <summary>
        /// Height follows the width ratio; for example, width 304 gives scale 2 on both axes. Scale
        /// is prepended after Translate, so points are scaled first and then offset by the
        /// rectangle origin.
        /// </summary>
        protected static Matrix SetScale(Rectangle rect)
        {
            float sx = ((float)rect.Width) / DrawRegionWidth;

            Matrix res = new Matrix();
            if (rect.X != 0 || rect.Y != 0)
            {
                res.Translate(rect.X, rect.Y);
            }
            if (sx != 1f)
            {
                res.Scale(sx, sx);
            }
            return res;
        }

        protected static void FixPaintRect(ref Rectangle targetRect)
        {
            FixPaintRect(ref targetRect, 4.75f);
        }
    }
}
