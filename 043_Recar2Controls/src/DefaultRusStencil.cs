/*
 * Defines a plate stencil that hands its base class a fixed set of glyph rectangles, a black text
 * brush and pen, and a light-grey vertical gradient background.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls
{
    public class DefaultRusStencil : BaseRusStencilWithRegionImpl
    {
        /// <summary>
        /// Left edges of the three glyph groups; each rectangle below adds a fixed step to one of
        /// these.
        /// </summary>
        const float FirstSymbolGroupOffset = 9.5f;
        const float NumberGroupOffset = 25.5f;
        const float SecondSymbolGroupOffset = 76.5f;

        public DefaultRusStencil() : base("a256bc35", MainPartPositions, true, TextBrush, BackgroundBrush, RusGlyphPen)
        {
        }

        protected static readonly Brush TextBrush = Brushes.Black;

        /// <summary>
        /// The gradient runs top to bottom from grey 251 to grey 227, so the upper edge is lighter.
        /// </summary>
        protected static readonly Brush BackgroundBrush = new LinearGradientBrush(DefaultPaintRect, Color.FromArgb(251, 251, 251), Color.FromArgb(227, 227, 227), LinearGradientMode.Vertical);

        protected static readonly Pen RusGlyphPen = Pens.Black;

        #region MainPart

        /// <summary>
        /// Six slots: one letter at 9.5, three digits 17 apart from 25.5 (25.5, 42.5, 59.5), then
        /// two letters 16 apart from 76.5; digits start 4 units higher than letters.
        /// </summary>
        protected static readonly RectangleF[] MainPartPositions = new[]
        {
            // X
            new RectangleF(new PointF(FirstSymbolGroupOffset, 9.5f), LetterSize),

            // XXX
            new RectangleF(new PointF(NumberGroupOffset, 5.5f), MainNumberSize),
            new RectangleF(new PointF(NumberGroupOffset + 17f, 5.5f), MainNumberSize),
            new RectangleF(new PointF(NumberGroupOffset + 34f, 5.5f), MainNumberSize),

            // XX
            new RectangleF(new PointF(SecondSymbolGroupOffset, 9.5f), LetterSize),
            new RectangleF(new PointF(SecondSymbolGroupOffset + 16, 9.5f), LetterSize),
        };

        #endregion
    }
}
