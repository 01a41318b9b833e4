/*
 * Configures a stencil with white text on a blue vertical gradient and five main slots, one letter
 * then four digits, for BaseRusStencilWithRegionImpl.
 */
namespace Recar2.Controls
{
    public class PoliceRusStencil : BaseRusStencilWithRegionImpl
    {
        protected static readonly System.Drawing.Brush TextBrush = System.Drawing.Brushes.White;

        /// <summary>
        /// Static and shared by every instance; the gradient over the design rectangle goes from a
        /// lighter blue at the top to a darker one at the bottom.
        /// </summary>
        protected static readonly System.Drawing.Brush BackgroundBrush = new System.Drawing.Drawing2D.LinearGradientBrush(
            DefaultPaintRect,
            System.Drawing.Color.FromArgb(41, 118, 184),
            System.Drawing.Color.FromArgb(24, 102, 167),
            System.Drawing.Drawing2D.LinearGradientMode.Vertical);

        protected static readonly System.Drawing.Pen RusGlyphPen = System.Drawing.Pens.White;

        /// <summary>
        /// The letter slot at x 12.5 sits 4 units lower with LetterSize, so it ends at y 26.5 like
        /// the digits, which step 17 from x 35.5.
        /// </summary>
        protected static readonly System.Drawing.RectangleF[] MainPartPositions =
            new[]
            {
                new System.Drawing.RectangleF(new System.Drawing.PointF(12.5f, 9.5f), LetterSize),
                new System.Drawing.RectangleF(new System.Drawing.PointF(35.5f, 5.5f), MainNumberSize),
                new System.Drawing.RectangleF(new System.Drawing.PointF(52.5f, 5.5f), MainNumberSize),
                new System.Drawing.RectangleF(new System.Drawing.PointF(69.5f, 5.5f), MainNumberSize),
                new System.Drawing.RectangleF(new System.Drawing.PointF(86.5f, 5.5f), MainNumberSize)
            };

        private const float SymbolGroupOffset = 12.5f;
        private const float NumberGroupOffset = 35.5f;

        /// <summary>
        /// The sample "a123435" fills the slots with a and 1234, leaving 35 after them.
        /// </summary>
        public PoliceRusStencil() : base(
                "a123435",
                MainPartPositions,
                false,
                TextBrush,
                BackgroundBrush,
                RusGlyphPen)
        {
        }
    }
}
