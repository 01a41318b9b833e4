/*
 * Abstract base for the one-line stencils. It fixes a design canvas of 152 by 32 units, with
 * border, rounding and glyph sizes measured in those units. It also gives two helpers that map the
 * canvas onto a caller's pixel rectangle. A derived class first calls FixPaintRect to bring the
 * target to the 152:32 aspect, then installs the matrix from SetScale, and then draws everything
 * in design units.
 */
using System.Drawing;

namespace Recar2.Controls.Stencils
{
    /// <summary>
    /// Base class stencil КП-а character sequence.
    /// </summary>
    internal abstract class BaseKwStencil : BasePlateControlStencil
    {
        #region Constructor

        #region Const values

        protected const float DrawRegionWidth = 152f;
        protected const float DrawRegionHeight = 32f;

        protected const float OuterRoundingRadius = 2.5f;
        protected const float InnerRoundingRadius = 1.5f;
        protected const float BorderSize = 1.2f;

        /// <summary>
        /// The inner panel is inset by the border on both sides: 152 - 2 * 1.2 = 149.6 units wide,
        /// which leaves a 1.2-unit ring of border colour.
        /// </summary>
        protected const float MainPartWidth = DrawRegionWidth - BorderSize * 2;
        protected const float MainPartWidthRegion = 30.4f;
        /// <summary>
        /// Same inset vertically: 32 - 2 * 1.2 = 29.6 units.
        /// </summary>
        protected const float MainPartHeight = DrawRegionHeight - BorderSize * 2;

        protected const float MainTextTopAlign = 5f;
        protected const float MainTextNumberSpacing = 14f;

        protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int) DrawRegionWidth,
            (int) DrawRegionHeight);

        protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0f, 0f, DrawRegionWidth,
            DrawRegionHeight);

        protected static readonly SizeF SymbolSize = new SizeF(13f, 21f);

        protected static readonly SizeF DashSize = new SizeF(21f, 17f);

        #endregion


        protected BaseKwStencil()
        {

        }

        #endregion

        #region Protected Methods

        #region common methods

        /// <summary>
        /// Setting plate drawing ratio, if necessary.
        /// </summary>
        protected static System.Drawing.Drawing2D.Matrix SetScale(Rectangle rect)
        {
            // The scale comes from width alone, so FixPaintRect must have run first to make the
            // height agree. For example, a target 304 pixels wide gives a factor of 2.
            float factor = rect.Width / DrawRegionWidth;

            var matrix = new System.Drawing.Drawing2D.Matrix();
            // Matrix operations prepend by default, so a point is scaled first and then shifted by
            // X, Y. The offset therefore stays in target pixels and is not multiplied by the
            // factor.
            if (rect.X != 0 || rect.Y != 0)
            {
                matrix.Translate(rect.X, rect.Y);
            }

            if (factor != 1.0f)
            {
                matrix.Scale(factor, factor);
            }

            return matrix;
        }

        /// <summary>
        /// Replacement плате drawing area according to aspect ratio.
        /// </summary>
        protected static void FixPaintRect(ref Rectangle targetRect)
        {
            // Passes the canvas aspect of 152 / 32 = 4.75 to the shared helper, which adjusts the
            // rectangle in place.
            BasePlateControlStencil.FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
        }
        
        #endregion

        #endregion
    }
}
