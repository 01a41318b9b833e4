/*
 * Configures a stencil with black text on a light vertical gradient and seven main slots: three
 * digits, one letter, three digits. These go with the sample "019d23677" to
 * BaseRusStencilWithRegionImpl.
 */
namespace Recar2.Controls
{
    public class DiplomaticRusStencil2 : BaseRusStencilWithRegionImpl
    {
        protected static readonly System.Drawing.Brush TextBrush = System.Drawing.Brushes.Black;

        /// <summary>
        /// Static and shared by every instance; the gradient spans the 104 by 60 design rectangle,
        /// from grey 251 at the top to 227 at the bottom.
        /// </summary>
        protected static readonly System.Drawing.Brush BackgroundBrush = new System.Drawing.Drawing2D.LinearGradientBrush(
            DefaultPaintRect,
            System.Drawing.Color.FromArgb(251, 251, 251),
            System.Drawing.Color.FromArgb(227, 227, 227),
            System.Drawing.Drawing2D.LinearGradientMode.Vertical);

        protected static readonly System.Drawing.Pen RusGlyphPen = System.Drawing.Pens.Black;

        /// <summary>
        /// Digit slots use MainNumberSize at y 5.5 and the letter slot LetterSize at y 9.5, so
        /// every slot ends at y 26.5. The first three digits are 13.6 apart, the last three 17
        /// apart.
        /// </summary>
        protected static readonly System.Drawing.RectangleF[] MainPartPositions =
            new[]
            {
                new System.Drawing.RectangleF(new System.Drawing.PointF(3.0f, 5.5f), MainNumberSize),
                new System.Drawing.RectangleF(new System.Drawing.PointF(16.6f, 5.5f), MainNumberSize),
                new System.Drawing.RectangleF(new System.Drawing.PointF(30.2f, 5.5f), MainNumberSize),
                new System.Drawing.RectangleF(new System.Drawing.PointF(47.0f, 9.5f), LetterSize),
                new System.Drawing.RectangleF(new System.Drawing.PointF(63.0f, 5.5f), MainNumberSize),
                new System.Drawing.RectangleF(new System.Drawing.PointF(80.0f, 5.5f), MainNumberSize),
                new System.Drawing.RectangleF(new System.Drawing.PointF(97.0f, 5.5f), MainNumberSize)
            };

        private const float NumberGroupOffset = 3.0f;
        private const float SymbolGroupOffset = 31.0f;
        private const float SecondSymbolGroupOffset = 63.0f;

        /// <summary>
        /// The sample's first seven characters follow the slot pattern (019, d, 236); two
        /// characters remain after them.
        /// </summary>
        public DiplomaticRusStencil2() : base(
                "019d23677",
                MainPartPositions,
                true,
                TextBrush,
                BackgroundBrush,
                RusGlyphPen)
        {
        }
    }
}
