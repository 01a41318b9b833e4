/*
 * Abstract base for the two-line stencils. It defines a 95 by 59 design canvas, sizes for a main
 * row and a smaller row, and a second line starting at y = 32. It offers the same
 * FixPaintRect-then-SetScale sequence as the one-line base: fit the pixel target to the canvas
 * aspect, then draw in design units through the returned matrix.
 */
using System.Drawing;

namespace Recar2.Controls.Stencils
{
    /// <summary>
    /// Base class stencil КП-а character sequence.
    /// </summary>
    internal abstract class TwoLinesKwStencil : BasePlateControlStencil
    {
        #region Constructor

        #region Const values

        protected const float DrawRegionWidth = 95f;
        protected const float DrawRegionHeight = 59f;

        protected const float OuterRoundingRadius = 2.5f;
        protected const float InnerRoundingRadius = 1.5f;
        protected const float BorderSize = 1.2f;

        /// <summary>
        /// These are fixed values, not derived from BorderSize as they are in the one-line base.
        /// </summary>
        protected const float MainPartWidth = 83f;
        protected const float MainPartWidthRegion = 14.250001f;
        protected const float MainPartHeight = 56.6f;

        protected const float MainTextTopAlign = 5f;
        protected const float SmallTextTopAlign = 9f;
        /// <summary>
        /// A 13-unit glyph at a pitch of 15 leaves 2 units between neighbours.
        /// </summary>
        protected const float MainTextNumberSpacing = 15f;

        /// <summary>
        /// A 10-unit small glyph at a pitch of 11 leaves a 1-unit gap.
        /// </summary>
        protected const float MainTextSmallNumberSpacing = 11f;

        /// <summary>
        /// A main-row glyph drawn at y = 5 with height 21 ends at 26, so a second line from 32
        /// leaves a 6-unit gap.
        /// </summary>
        protected const float SecondLineTopAlign = 32f;

        protected const float RegionLeftOffset = 16.25f;
        protected const float RegionWidth = 77.55f;

        protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int) DrawRegionWidth,
            (int) DrawRegionHeight);

        protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0f, 0f, DrawRegionWidth,
            DrawRegionHeight);

        protected static readonly SizeF SymbolSize = new SizeF(13f, 21f);

        protected static readonly SizeF SymbolSmallSize = new SizeF(10f, 14f);

        protected static readonly SizeF DashSize = new SizeF(21f, 17f);

        #endregion


        protected TwoLinesKwStencil()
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
            // The factor comes from width only. For example, a target 190 pixels wide gives a
            // factor of 2, and FixPaintRect is expected to have made the height match.
            float factor = rect.Width / DrawRegionWidth;

            var matrix = new System.Drawing.Drawing2D.Matrix();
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
            // The literals must stay equal to DrawRegionWidth / DrawRegionHeight, about 1.61.
            // Changing the constants alone would let the aspect and the scale disagree.
            BasePlateControlStencil.FixPaintRect(ref targetRect, 95f / 59f);
        }


        #endregion

        #endregion
    }
}
