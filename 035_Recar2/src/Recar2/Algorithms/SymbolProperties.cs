/*
 * Describes the allowed size of a symbol as width, height and area ranges, with a constructor that
 * checks each range's order. A factory scales these ranges from the expected plate height range.
 */
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Storage;
using Dalledor.Verify;

namespace Recar2.Algorithms
{
    public class SymbolProperties
    {
        /// <param name="minPlateHeight">Минимальная высота обнаруживаемого номерного знака.</param>
        /// <param name="maxPlateHeight">Максимальная высота обнаруживаемого номерного знака.</param>
        public static SymbolProperties ForPlateSize(int minPlateHeight, int maxPlateHeight)
        {
            // For plate heights 10 and 20 the scale is 1.0, giving widths 3..9, heights 5..13 and
            // area 4..70. For heights 20 and 40 the scale is 2, giving 6..18, 10..26 and 16..280,
            // because the area bounds grow with the square of the scale. The int casts truncate
            // the results.
            var scaleFactor = (minPlateHeight + maxPlateHeight) / 30.0;

            return new SymbolProperties((int) (3 * scaleFactor), (int) (9 * scaleFactor), (int) (5 * scaleFactor),
                                        (int) (13 * scaleFactor), (int) (4 * scaleFactor * scaleFactor),
                                        (int) (70 * scaleFactor * scaleFactor));
        }

        public int MinWidth { get; }
        public int MaxWidth { get; }

        public int MinHeight { get; }
        public int MaxHeight { get; }

        public int MinSquare { get; }
        public int MaxSquare { get; }

        public static SymbolProperties Defaults { get; } = new SymbolProperties(2, 18, 4, 20, 14, 160);

        /// <summary>
        /// Checks only that each maximum is not below its minimum. Equal bounds pass, and negative
        /// values are not rejected.
        /// </summary>
        public SymbolProperties(int minWidth, int maxWidth, int minHeight, int maxHeight, int minSquare, int maxSquare)
        {
            Argument.IsInRange(maxWidth >= minWidth, nameof(maxWidth), $"{nameof(maxWidth)} must be >= {nameof(minWidth)}");
            Argument.IsInRange(maxHeight >= minHeight, nameof(maxHeight), $"{nameof(maxHeight)} must be >= {nameof(minHeight)}");
            Argument.IsInRange(maxSquare >= minSquare, nameof(maxSquare), $"{nameof(maxSquare)} must be >= {nameof(minSquare)}");

            MinWidth = minWidth;
            MaxWidth = maxWidth;
            MinHeight = minHeight;
            MaxHeight = maxHeight;
            MinSquare = minSquare;
            MaxSquare = maxSquare;
        }
    }
}
