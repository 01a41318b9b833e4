using System.Linq;

using Dalledor;
using Dalledor.IPL.Primitives;
using Dalledor.Primitives;
using Dalledor.Verify;

using Recar2.Algorithms.Preprocessing;

namespace Recar2.Algorithms
{
    /// <summary>
    /// Extension helpers that read plate layouts and symbols; the layout accessors index Symbols
    /// directly, so an out-of-range position throws.
    /// </summary>
    public static class AlgorithmExtensions
    {
        public static bool IsUnrecognized(this string symbol)
        {
            return symbol == CommonConstants.UnrecognizedSymbol;
        }


        /// <summary>
        /// Counts symbols whose character is not the unrecognized marker; an empty sequence gives
        /// zero.
        /// </summary>
        public static int RecognizedSymbolCount(this System.Collections.Generic.IEnumerable<Symbol> symbols)
        {
            // Materializes the sequence once so it is not enumerated twice.
            Symbol[] enumerable = symbols as Symbol[] ?? symbols.ToArray();
            Argument.IsNotNull(enumerable, nameof(symbols));

            return enumerable.Count(sym => !sym.Char.IsUnrecognized());
        }


        /// <summary>
        /// Builds the plate number from symbols that carry an order, sorted by it; symbols with no
        /// order are dropped, and an empty array gives an empty string.
        /// </summary>
        public static string ToNumber(this Symbol[] symbols)
        {
            return symbols.Where(s => s.Order != null).OrderBy(s => s.Order).Aggregate(
                new System.Text.StringBuilder(),
                (sb, s) => sb.Append(s.Char)).ToString();
        }


        /// <summary>
        /// Returns null when the slot at that position is null or has no order.
        /// </summary>
        [CanBeNull]
        public static int? GetOrder(this StencilSymbolLayout layout, int position)
        {
            Argument.IsNotNull(layout, nameof(layout));

            return layout.Symbols[position]?.Order;
        }


        public static AlphabetGroup GetAlphabetGroup(this StencilSymbolLayout layout, int position)
        {
            Argument.IsNotNull(layout, nameof(layout));

            return layout.Symbols[position].AlphabetGroup;
        }


        public static string GetRecognizerIdForPosition(this StencilSymbolLayout layout, int position)
        {
            Argument.IsNotNull(layout, nameof(layout));

            return layout.Symbols[position].AlphabetGroup.RecognizerId;
        }


        /// <summary>
        /// Check this before calling the accessors that index Symbols by position.
        /// </summary>
        public static bool HasPosition(this StencilSymbolLayout layout, int position)
        {
            Argument.IsNotNull(layout, nameof(layout));

            return position >= 0 && position < layout.Symbols.Length;
        }


        /// <summary>
        /// Compares against the first character of the marker string only.
        /// </summary>
        public static bool IsUnrecognized(this char ch)
        {
            return ch == CommonConstants.UnrecognizedSymbol[0];
        }


        /// <summary>
        /// Determines whether provided symbol is correct for the specific position of the plate layout.
        /// </summary>
        /// <param name="layout">The plate layout.</param>
        /// <param name="symbol">The symbol to check.</param>
        /// <param name="position">The symbol position on the plate.</param>
        /// <returns>True, if the symbol is correct for the specified position, and False otherwise.</returns>
        /// <remarks>
        /// It's assumed that all plates of the same type uses the symbols in the exact sequence,
        /// so classifier ignores the position information and checks the presence of the symbol in alphabets.
        /// For example, in the case of old governmental license plates, we assume, that if some symbol fits
        /// the first position of the plate according to its allowed alphabet, the same symbol will fit
        /// any other digital place of the plate despite its own restrictions.
        /// </remarks>
        public static bool IsCorrectSymbol(this StencilSymbolLayout layout, string symbol, int position)
        {
            Argument.IsNotNull(layout, nameof(layout));
            Argument.IsNeitherNullNorEmpty(symbol, nameof(symbol));

            // The unrecognized marker is accepted at any position without looking at the alphabet.
            return IsUnrecognized(symbol) || layout.Symbols[position].AlphabetGroup.Contains(symbol);
        }


        /// <summary>
        /// Determines whether provided symbol is correct for the specific position of the plate layout.
        /// </summary>
        /// <param name="stencil">The plate layout.</param>
        /// <param name="symbol">The symbol to check.</param>
        /// <param name="position">The symbol position on the plate.</param>
        /// <returns>True, if the symbol is correct for the specified position, and False otherwise.</returns>
        /// <remarks>
        /// It's assumed that all plates of the same type uses the symbols in the exact sequence,
        /// so classifier ignores the position information and checks the presence of the symbol in alphabets.
        /// For example, in the case of old governmental license plates, we assume, that if some symbol fits
        /// the first position of the plate according to its allowed alphabet, the same symbol will fit
        /// any other digital place of the license plate despite its own restrictions.
        /// </remarks>
        public static bool IsCorrectSymbol(this PlateStencil stencil, string symbol, int position)
        {
            Argument.IsNotNull(stencil, nameof(stencil));
            Argument.IsNeitherNullNorEmpty(symbol, nameof(symbol));

            // Same rule as the layout overload, applied to the stencil's own symbol slots.
            return IsUnrecognized(symbol) || stencil.Symbols[position].AlphabetGroup.Contains(symbol);
        }


        public static PointF[] ToFloat(this Point[] points)
        {
            return System.Array.ConvertAll(points, (Point p) => (PointF)p);
        }


        /// <summary>
        /// Corners come in clockwise order from the top-left: top-left, top-right, bottom-right,
        /// bottom-left.
        /// </summary>
        public static Point[] ToPoints(this Rectangle rect)
        {
            return new Point[]
            {
                new Point(rect.X, rect.Y),
                new Point(rect.Right, rect.Y),
                new Point(rect.Right, rect.Bottom),
                new Point(rect.X, rect.Bottom)
            };
        }
    }
}
