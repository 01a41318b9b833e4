/*
 * Configures a stencil with white text on a near-black vertical gradient and six main slots, four
 * digits then two letters, for BaseRusStencilWithRegionImpl.
 */
namespace Recar2.Controls
{
    public class MilitaryRusStencil : BaseRusStencilWithRegionImpl
    {
        protected static readonly System.Drawing.Brush TextBrush = System.Drawing.Brushes.White;

        /// <summary>
        /// Static and shared by every instance; the gradient spans the design rectangle, darker at
        /// the bottom (26) than the top (43).
        /// </summary>
        protected static readonly System.Drawing.Brush BackgroundBrush = new System.Drawing.Drawing2D.LinearGradientBrush(
            DefaultPaintRect,
            System.Drawing.Color.FromArgb(43, 43, 43),
            System.Drawing.Color.FromArgb(26, 26, 26),
            System.Drawing.Drawing2D.LinearGradientMode.Vertical);

        protected static readonly System.Drawing.Pen RusGlyphPen = System.Drawing.Pens.White;

        /// <summary>
        /// Digits step 17 from x 8.5. Letters step 16 from 77.5 and sit 4 units lower with the
        /// smaller LetterSize, so every slot ends at y 26.5.
        /// </summary>
        protected static readonly System.Drawing.RectangleF[] MainPartPositions =
            new[]
            {
                new System.Drawing.RectangleF(new System.Drawing.PointF(8.5f, 5.5f), MainNumberSize),
                new System.Drawing.RectangleF(new System.Drawing.PointF(25.5f, 5.5f), MainNumberSize),
                new System.Drawing.RectangleF(new System.Drawing.PointF(42.5f, 5.5f), MainNumberSize),
                new System.Drawing.RectangleF(new System.Drawing.PointF(59.5f, 5.5f), MainNumberSize),
                new System.Drawing.RectangleF(new System.Drawing.PointF(77.5f, 9.5f), LetterSize),
                new System.Drawing.RectangleF(new System.Drawing.PointF(93.5f, 9.5f), LetterSize)
            };

        private const float NumberGroupOffset = 8.5f;
        private const float SymbolGroupOffset = 77.5f;

        /// <summary>
        /// The sample "1234ab35" fills the six slots with 1234 and ab and leaves 35 after them.
        /// </summary>
        public MilitaryRusStencil() : base(
                "1234ab35",
                MainPartPositions,
                false,
                TextBrush,
                BackgroundBrush,
                RusGlyphPen)
        {
        }
    }
}
