/*
 * Configures the two-line layout for BaseNewRusStencilWithRegionImpl: black text on a light
 * vertical gradient, the flag drawn, and six main slots. Four slots sit on the top row and two on
 * the second row, left of the region box.
 */
namespace Recar2.Controls
{
    public class NewRusStencil : BaseNewRusStencilWithRegionImpl
    {
        protected static readonly System.Drawing.Brush TextBrush = System.Drawing.Brushes.Black;

        /// <summary>
        /// Built over the design rectangle; because Draw scales the Graphics before painting, the
        /// gradient spans the plate at any target size.
        /// </summary>
        protected static readonly System.Drawing.Brush BackgroundBrush = new System.Drawing.Drawing2D.LinearGradientBrush(
            DefaultPaintRect,
            System.Drawing.Color.FromArgb(251, 251, 251),
            System.Drawing.Color.FromArgb(227, 227, 227),
            System.Drawing.Drawing2D.LinearGradientMode.Vertical);

        protected static readonly System.Drawing.Pen RusGlyphPen = System.Drawing.Pens.Black;

        /// <summary>
        /// Every slot uses MainNumberSize. The top row at y 5.5 starts at x 16, 40, 57 and 74; the
        /// second row at y 34 has slots at 16 and 32, left of the vertical separator at 53.706.
        /// </summary>
        protected static readonly System.Drawing.RectangleF[] MainPartPositions =
            new[]
            {
                new System.Drawing.RectangleF(new System.Drawing.PointF(16.0f, 5.5f), MainNumberSize),
                new System.Drawing.RectangleF(new System.Drawing.PointF(40.0f, 5.5f), MainNumberSize),
                new System.Drawing.RectangleF(new System.Drawing.PointF(57.0f, 5.5f), MainNumberSize),
                new System.Drawing.RectangleF(new System.Drawing.PointF(74.0f, 5.5f), MainNumberSize),
                new System.Drawing.RectangleF(new System.Drawing.PointF(16.0f, 34.0f), MainNumberSize),
                new System.Drawing.RectangleF(new System.Drawing.PointF(32.0f, 34.0f), MainNumberSize)
            };

        private const float FirstSymbolGroupOffset = 16.0f;
        private const float FirstSymbolGroupOffsetSecondLine = 16.0f;
        private const float NumberGroupOffset = 40.0f;
        private const float SecondSymbolGroupOffset = 76.5f;

        /// <summary>
        /// With six slots the region offset is 6, so "t262bk116" reads as t, 262, bk and region
        /// 116. Validate then expects letters at indices 0, 4 and 5 and digits at 1 to 3.
        /// </summary>
        public NewRusStencil() : base(
                "t262bk116",
                MainPartPositions,
                true,
                TextBrush,
                BackgroundBrush,
                RusGlyphPen)
        {
        }
    }
}
