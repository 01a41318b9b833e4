/*
 * Describes a recognized plate as a read-only record: its quadrangle coordinates, per-symbol
 * metadata, compressed plate image and an estimate. The constructor checks all three references
 * for null and checks that the estimate lies in the 0 to 1 range before it stores anything.
 */
using System.Collections.Generic;
using CarControl.Imaging;
using Dalledor;
using Dalledor.Verify;

namespace CarControl.DataStorage
{
    public sealed class PlateMetadata
    {
        public PlateMetadata(
            IQuadrangleCoordinates plateCoordinates,
            IReadOnlyList<SymbolMetadata> symbols,
            CompressedImage plateImage,
            double estimate)
        {
            Argument.IsNotNull(plateCoordinates, nameof(plateCoordinates));
            Argument.IsNotNull(symbols, nameof(symbols));
            Argument.IsNotNull(plateImage, nameof(plateImage));
            Argument.IsInRange(0d, estimate, 1d, nameof(estimate));

            PlateCoordinates = plateCoordinates;
            Symbols = symbols;
            PlateImage = plateImage;
            Estimate = estimate;
        }

        [NotNull]
        public IQuadrangleCoordinates PlateCoordinates { get; }

        [NotNull]
        public IReadOnlyList<SymbolMetadata> Symbols { get; }

        [NotNull]
        public CompressedImage PlateImage { get; }

        /// <summary>
        /// Stays within the 0 to 1 range checked by the constructor.
        /// </summary>
        public double Estimate { get; }
    }
}
