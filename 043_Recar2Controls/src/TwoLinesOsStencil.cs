/*
 * Configures the two-line stencil as black characters on a light vertical gradient. It has four
 * number slots on the top line, two letter slots at the left of the second line, and the region
 * digits placed by the base class.
 */
#nullable disable
using System.Drawing;
using System.Drawing.Drawing2D;
#pragma warning disable 0649


namespace Recar2.Controls
{
    public class TwoLinesOsStencil : BaseTwoLinesOsStencilWithRegionImpl
    {
        #region internal fields

        protected static readonly Brush TextBrush = Brushes.Black;

        /// <summary>
        /// The gradient bounds are in plate units, so the gradient lines up with the plate once
        /// Draw applies its scale transform.
        /// </summary>
        protected static readonly Brush BackgroundBrush = new LinearGradientBrush(
            DefaultPaintRect, 
            Color.FromArgb(251, 251, 251), 
            Color.FromArgb(227, 227, 227), 
            LinearGradientMode.Vertical);

        protected static readonly Pen GlyphPen = Pens.Black;

        /// <summary>
        /// Slot order follows the plate string: characters 0-3 go to the top-line number slots and
        /// characters 4-5 to the lower-line letter slots.
        /// </summary>
        protected static readonly RectangleF[] MainPartPositions =
        {
            new RectangleF(new PointF(9.5f, 5.5f), MainNumberSize),
            new RectangleF(new PointF(25.5f, 5.5f), MainNumberSize),
            new RectangleF(new PointF(42.5f, 5.5f), MainNumberSize),
            new RectangleF(new PointF(59.5f, 5.5f), MainNumberSize),
            new RectangleF(new PointF(6.5f, 36), LetterSize),
            new RectangleF(new PointF(22.5f, 36), LetterSize),
        };

        private const float FirstSymbolGroupOffset = 9.5f;
        private const float FirstSymbolGroupOffsetSecondLine = 6.5f;
        private const float NumberGroupOffset = 25.5f;
        private const float SecondSymbolGroupOffset = 76.5f;

        #endregion // internal fields


        public TwoLinesOsStencil()
            : base("3733mm", MainPartPositions, false, TextBrush, BackgroundBrush, GlyphPen)
        {
        }
    }
}
#pragma warning restore 0649
