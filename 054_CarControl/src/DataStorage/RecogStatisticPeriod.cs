/*
 * Holds recognition statistics for a period: counts of recognized plates and symbols plus
 * histogram builders for plate and symbol height and width.
 */
using CarControl.Framework;
using Dalledor;
using Dalledor.Primitives;
using Rectangle = Dalledor.Primitives.Rectangle;

namespace CarControl.DataStorage
{
    public sealed class RecogStatisticPeriod
    {
        /// <summary>
        /// All four histogram builders must be non-null, otherwise Verify throws, and are stored as
        /// given; the two counts are taken without any check.
        /// </summary>
        public RecogStatisticPeriod(int numRecPlates, int numRecSymbols, HistStatisticBuilder plateHeightHist, HistStatisticBuilder plateWidthHist,
            HistStatisticBuilder symbolHeightHist, HistStatisticBuilder symbolWidthHist)
        {
            Verify.Argument.IsNotNull(plateHeightHist, nameof(plateHeightHist));
            Verify.Argument.IsNotNull(plateWidthHist, nameof(plateWidthHist));
            Verify.Argument.IsNotNull(symbolHeightHist, nameof(symbolHeightHist));
            Verify.Argument.IsNotNull(symbolWidthHist, nameof(symbolWidthHist));

            NumRecPlates = numRecPlates;
            NumRecSymbols = numRecSymbols;
            PlateHeightHist = plateHeightHist;
            PlateWidthHist = plateWidthHist;
            SymbolHeightHist = symbolHeightHist;
            SymbolWidthHist = symbolWidthHist;
        }

        public int NumRecPlates { get; }
        public int NumRecSymbols { get; }
        public HistStatisticBuilder PlateHeightHist { get; }
        public HistStatisticBuilder PlateWidthHist { get; }
        public HistStatisticBuilder SymbolHeightHist { get; }
        public HistStatisticBuilder SymbolWidthHist { get; }
    }
}
