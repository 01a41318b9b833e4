/*
 * Holds the layout constants and transform helper shared by plate stencils that draw in a fixed
 * 152 by 32 unit space. SetScale maps that space onto a target rectangle, so every coordinate
 * constant here can be used in drawing code without conversion. FixPaintRect forwards to the base
 * overload with a fixed factor of 4.75.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils
{
    internal abstract class BaseKzStencil : BasePlateControlStencil
    {
        #region Layout constants

        protected const float DrawRegionWidth = 152f;
        protected const float DrawRegionHeight = 32f;

        protected const float OuterRoundingRadius = 2.5f;
        protected const float InnerRoundingRadius = 1.5f;
        protected const float BorderSize = 1.2f;

        /// <summary>
        /// Equals 152 minus two 1.2 borders.
        /// </summary>
        protected const float MainPartWidth = 149.6f;
        /// <summary>
        /// Ends at 1.2 + 110.2 = 111.4, leaving a 0.2 gap before the region part at 111.6, where
        /// the border fill shows through as a separator.
        /// </summary>
        protected const float MainPartWidthWithRegion = 110.200005f;
        /// <summary>
        /// 32 - 2.4 = 29.6, a 1.2 border at the top and bottom.
        /// </summary>
        protected const float MainPartHeight = DrawRegionHeight - 2.4f;

        protected const float MainTextTopAlign = 5f;
        protected const float SmallTextTopAlign = 9f;
        protected const float MainTextNumberSpacing = 15f;
        protected const float MainTextSymbolSpacing = 16f;

        /// <summary>
        /// 111.6 + 39.2 = 150.8, so the region ends a 1.2 border short of the 152 width.
        /// </summary>
        protected const float RegionLeftOffset = 111.600006f;
        protected const float RegionWidth = 39.199993f;

        #endregion

        #region Construction

        protected BaseKzStencil()
        {
        }
        #endregion

        #region Render control methods

        protected static Matrix SetScale(Rectangle rect)
        {
            // Only the width ratio is used, and both axes are scaled by it so glyphs keep their
            // proportions; a 304-wide target gives 2.
            float mul = rect.Width / DrawRegionWidth;

            Matrix mat = new();

            if (rect.X != 0 || rect.Y != 0)
            {
                // With the default prepend order the scale is applied to points first and the
                // translation second, so the offset itself is not scaled.
                mat.Translate(rect.X, rect.Y);
            }

            if (mul != 1f)
            {
                mat.Scale(mul, mul);
            }

            return mat;
        }

        protected static void FixPaintRect(ref Rectangle targetRect)
        {
            FixPaintRect(ref targetRect, 4.75f);
        }
        #endregion

        #region Public constants & class engine

        /// <summary>
        /// Integer twin of DefaultPaintRectF, for APIs that take a Rectangle.
        /// </summary>
        protected static readonly Rectangle DefaultPaintRect = new(0, 0, 152, 32);
        protected static readonly RectangleF DefaultPaintRectF = new(0, 0, DrawRegionWidth, DrawRegionHeight);
        protected static readonly SizeF SymbolSize = new(13f, 21f);
        protected static readonly SizeF SmallSymbolSize = new(9f, 13f);
        protected static readonly SizeF SymbolSizePresident = new(18f, 21f);
        protected static readonly SizeF DashSize = new(21f, 17f);
        protected static readonly SizeF SmallLetterSize = new(11f, 15f);
        #endregion
    }
}
