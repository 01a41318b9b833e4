/*
 * Rectangle with double-precision edges, built from explicit values or a stencil symbol, used
 * while fitting the stencil and then widened to an integer rectangle.
 */
using System;
using System.Globalization;

namespace Recar2.IXRINO
{
    internal struct SymbolRectangle
    {
        public readonly double Left;
        public readonly double Right;
        public readonly double Top;
        public readonly double Bottom;

        public SymbolRectangle(double left, double top, double right, double bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public SymbolRectangle(StencilSymbol symbol)
        {
            Left = symbol.Left;
            Top = symbol.Top;
            Right = symbol.Right;
            Bottom = symbol.Bottom;
        }

        /// <summary>
        /// Floors left and top and ceils right and bottom so the result encloses the edges. For
        /// example, Left 3.2 and Right 7.6 give 3 and 8, a width of 5.
        /// </summary>
        public System.Drawing.Rectangle ToRectangle()
        {
            return System.Drawing.Rectangle.FromLTRB(
                (int)Math.Floor(Left), (int)Math.Floor(Top),
                (int)Math.Ceiling(Right), (int)Math.Ceiling(Bottom));
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture,
                "L={0:0.00}, T={1:0.00}, R={2:0.00}, B={3:0.00}", Left, Top, Right, Bottom);
        }
    }
}
