/*
 * Tallies the sizes of plate rectangles and symbol rectangles from a fixed list of statistic
 * entries, using either raw pixel sizes or bucketed fractions of the vehicle image size. Grouping
 * fills GroupByPlate and GroupBySymbols with counts keyed by width and height together, and adds
 * to PlateCount and SymbolsCount. Generate fills WidthDistribution and HeightDistribution
 * separately. Each run clears its own dictionaries, but the two counters are only set to zero in
 * the constructor, so repeated Grouping calls add to them. The async methods run the same work
 * through Task.Run and change the same instance state.
 */
using Dalledor.Primitives;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CarControl.DataStorage
{
    public sealed class HeatMapByPlateData
    {
        /// <summary>
        /// These counters include every plate and symbol that is visited, including those whose
        /// bucket lookup fails and which are therefore left out of the dictionaries.
        /// </summary>
        public int PlateCount { get; private set; }
        public int SymbolsCount { get; private set; }

        public SizeD MaximumSize { get; set; }

        public SizeD MinimumSize { get; set; }

        public IReadOnlyList<StatisticEntry> StatisticEntries { get; }
        /// <summary>
        /// Each key is a size (raw, or a bucketed fraction of the image) and each value is how many
        /// plates had that size, so the values add up to PlateCount only if no entry was skipped.
        /// </summary>
        public Dictionary<SizeD, int> GroupByPlate { get; private set; }
        public Dictionary<SizeD, int> GroupBySymbols { get; private set; }

        /// <summary>
        /// Width and height are counted independently, so plates of 120x30 and 120x40 give
        /// WidthDistribution {120: 2} and HeightDistribution {30: 1, 40: 1}.
        /// </summary>
        public Dictionary<double, int> WidthDistribution { get; private set; }

        public Dictionary<double, int> HeightDistribution { get; private set; }

        public HeatMapByPlateData(IReadOnlyList<StatisticEntry> statisticEntries)
        {
            StatisticEntries = statisticEntries;
            PlateCount = 0;
            SymbolsCount = 0;
            MaximumSize = Size.Empty;
            MinimumSize = Size.Empty;
            GroupByPlate = new Dictionary<SizeD, int>();
            GroupBySymbols = new Dictionary<SizeD, int>();
            WidthDistribution = new Dictionary<double, int>();
            HeightDistribution = new Dictionary<double, int>();
        }

        /// <summary>
        /// Percent mode uses 100 buckets, each 0.01 of the image side wide.
        /// </summary>
        public void GroupStatisticEntry(bool calculateInPrcent = true)
        {
            if (calculateInPrcent)
            {
                Grouping(100);
            }
            else
            {
                Grouping();
            }
        }

        public Task GroupStatisticEntryAsync(bool calculateInPrcent = true)
        {
            return Task.Run(
                () =>
                {
                    if (calculateInPrcent)
                    {
                        Grouping(100);
                    }
                    else
                    {
                        Grouping();
                    }
                });
        }

        /// <summary>
        /// Percent mode always uses 100 buckets here, whatever countRanges holds.
        /// </summary>
        public void GenerateDistributions(
            bool distributionByPlate = true,
            bool calculateInPrcent = true,
            int countRanges = 2)
        {
            if (calculateInPrcent)
            {
                Generate(distributionByPlate, 100);
            }
            else
            {
                Generate(distributionByPlate);
            }
        }

        /// <summary>
        /// Unlike the synchronous version, percent mode here passes countRanges as the number of
        /// buckets.
        /// </summary>
        public async Task GenerateDistributionsAsync(
            bool distributionByPlate = true,
            bool calculateInPrcent = true,
            int countRanges = 100)
        {
            await Task.Run(() =>
            {

                if (calculateInPrcent)
                {
                    Generate(distributionByPlate, countRanges);
                }
                else
                {
                    Generate(distributionByPlate);
                }

            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Raw mode keys on exact rectangle sizes, so nearly equal sizes end up under separate
        /// keys.
        /// </summary>
        private void Generate(bool distributionByPlate)
        {
            WidthDistribution.Clear();
            HeightDistribution.Clear();
            if (distributionByPlate)
            {
                for (int i = 0; i < StatisticEntries.Count; i++)
                {
                    var plateMetadata = StatisticEntries[i].PlateMetadata;
                    SizeD size = plateMetadata.ToRectangleDalledorPrimitives().Size;
                    FillDistribution(size);
                }
            }
            else
            {
                for (int i = 0; i < StatisticEntries.Count; i++)
                {
                    var entry = StatisticEntries[i];
                    var plateSize = entry.PlateMetadata;
                    for (int j = 0; j < plateSize.Symbols.Count; j++)
                    {
                        SizeD size = plateSize.Symbols[j].ToRectangleDalledorPrimitives().Size;
                        FillDistribution(size);
                    }
                }
            }
        }

        /// <summary>
        /// Builds bucket upper limits at multiples of 1/countRanges, each rounded to 2 decimals,
        /// and maps each measured fraction to the first limit that is not smaller than it.
        /// </summary>
        private void Generate(bool distributionByPlate, int countRanges)
        {
            WidthDistribution.Clear();
            HeightDistribution.Clear();
            var widthRanges = new List<double>(countRanges);
            var heightRanges = new List<double>(countRanges);
            // For example, countRanges 4 gives magnitude 0.25 and limits 0.25, 0.5, 0.75 and 1. A
            // countRanges of 0 makes magnitude infinite, so no limits are built and every size is
            // skipped.
            var magnitude = 1d / countRanges;
            var i = magnitude;
            while (i <= 1)
            {
                var rangeLimit = Math.Round(i, 2);
                widthRanges.Add(rangeLimit);
                heightRanges.Add(rangeLimit);
                i += magnitude;
            }
            if (distributionByPlate)
            {
                for (int j = 0; j < StatisticEntries.Count; j++)
                {
                    var entry = StatisticEntries[j];
                    var plateSize = entry.PlateMetadata.ToRectangleDalledorPrimitives().Size;
                    var percentSize = CalculatePercentSize(plateSize, entry.VehicleImageSize);

                    // A 300-pixel plate in an 800-pixel image gives 0.375, which rounds to 0.38
                    // and falls in limit 0.5. A fraction above the largest limit finds no match,
                    // so FirstOrDefault returns 0.
                    var widthRange = widthRanges.FirstOrDefault(x => x >= percentSize.Width);
                    var heightRange = heightRanges.FirstOrDefault(x => x >= percentSize.Height);
                    // A 0 from FirstOrDefault means there was no matching bucket, so that plate is
                    // left out of the distributions.
                    if (widthRange > 0 && heightRange > 0)
                    {
                        FillDistribution(new SizeD(widthRange, heightRange));
                    }
                }
            }
            else
            {
                for (int j = 0; j < StatisticEntries.Count; j++)
                {
                    var entry = StatisticEntries[j];
                    var plateSize = entry.PlateMetadata;
                    for (int k = 0; k < plateSize.Symbols.Count; k++)
                    {
                        var symbolSize = plateSize.Symbols[k].ToRectangleDalledorPrimitives().Size;
                        var percentSymbolSize = CalculatePercentSize(symbolSize, entry.VehicleImageSize);

                        var widthSize = widthRanges.FirstOrDefault(x => x >= percentSymbolSize.Width);
                        var heightSize = heightRanges.FirstOrDefault(x => x >= percentSymbolSize.Height);
                        if (widthSize > 0 && heightSize > 0)
                        {
                            FillDistribution(new SizeD(widthSize, heightSize));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The first time a value is seen it is added with a count of 1, and each later sighting
        /// adds 1 to that count. The value read by TryGetValue itself is not used.
        /// </summary>
        private void FillDistribution(SizeD size)
        {
            if (WidthDistribution.TryGetValue(size.Width, out int widthCount))
            {
                WidthDistribution[size.Width] += 1;
            }
            else
            {
                WidthDistribution.Add(size.Width, 1);
            }

            if (HeightDistribution.TryGetValue(size.Height, out int heightCount))
            {
                HeightDistribution[size.Height] += 1;
            }
            else
            {
                HeightDistribution.Add(size.Height, 1);
            }
        }

        /// <summary>
        /// PlateCount goes up by one for each entry and SymbolsCount by one for each symbol, on top
        /// of any earlier totals.
        /// </summary>
        private void Grouping()
        {
            GroupByPlate.Clear();
            GroupBySymbols.Clear();
            for (int i = 0; i < StatisticEntries.Count; i++)
            {
                var entry = StatisticEntries[i];
                var plateSize = entry.PlateMetadata;
                PlateCount += 1;
                SizeD size = plateSize.ToRectangleDalledorPrimitives().Size;
                if (GroupByPlate.TryGetValue(size, out int count))
                {
                    GroupByPlate[size] += 1;
                }
                else
                {
                    GroupByPlate.Add(size, 1);
                }

                for (int j = 0; j < plateSize.Symbols.Count; j++)
                {
                    SymbolsCount += 1;
                    SizeD symbolSize = plateSize.Symbols[j].ToRectangleDalledorPrimitives().Size;
                    if (GroupBySymbols.TryGetValue(symbolSize, out int symbolCount))
                    {
                        GroupBySymbols[symbolSize] += 1;
                    }
                    else
                    {
                        GroupBySymbols.Add(symbolSize, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same bucket limits as the percent mode of Generate, but keys each dictionary on
        /// the combined width and height bucket instead of counting each axis separately.
        /// </summary>
        private void Grouping(int countRanges)
        {
            GroupByPlate.Clear();
            GroupBySymbols.Clear();
            var widthRanges = new List<double>(countRanges);
            var heightRanges = new List<double>(countRanges);
            var magnitude = 1d / countRanges;
            var i = magnitude;
            while (i <= 1)
            {
                var rangeLimit = Math.Round(i, 2);
                widthRanges.Add(rangeLimit);
                heightRanges.Add(rangeLimit);
                i += magnitude;
            }
            for (int j = 0; j < StatisticEntries.Count; j++)
            {
                var entry = StatisticEntries[j];
                var plateSize = entry.PlateMetadata;
                // Plates are counted before the bucket check, so a plate that falls outside every
                // bucket still adds to PlateCount.
                PlateCount += 1;
                Size size = entry.PlateMetadata.ToRectangleDalledorPrimitives().Size;
                var percentSize = CalculatePercentSize(size, entry.VehicleImageSize);

                var widthRange = widthRanges.FirstOrDefault(x => x >= percentSize.Width);
                var heightRange = heightRanges.FirstOrDefault(x => x >= percentSize.Height);
                if (widthRange > 0 && heightRange > 0)
                {
                    var plateBucket = new SizeD(widthRange, heightRange);
                    if (GroupByPlate.TryGetValue(plateBucket, out int count))
                    {
                        GroupByPlate[plateBucket] += 1;
                    }
                    else
                    {
                        GroupByPlate.Add(plateBucket, 1);
                    }
                }

                // Symbols are bucketed against the whole vehicle image, not against their plate,
                // using the same limits.
                for (int k = 0; k < plateSize.Symbols.Count; k++)
                {
                    SymbolsCount += 1;
                    var symbolSize = plateSize.Symbols[k].ToRectangleDalledorPrimitives().Size;
                    var percentSymbolSize = CalculatePercentSize(symbolSize, entry.VehicleImageSize);

                    var widthSize = widthRanges.FirstOrDefault(x => x >= percentSymbolSize.Width);
                    var heightSize = heightRanges.FirstOrDefault(x => x >= percentSymbolSize.Height);
                    if (widthSize > 0 && heightSize > 0)
                    {
                        var symbolBucket = new SizeD(widthSize, heightSize);
                        if (GroupBySymbols.TryGetValue(symbolBucket, out int symbolCount))
                        {
                            GroupBySymbols[symbolBucket] += 1;
                        }
                        else
                        {
                            GroupBySymbols.Add(symbolBucket, 1);
                        }
                    }
                }
            }
        }

        private bool Less(SizeD left, SizeD right)
        {
            return (left.Height * left.Width) <= (right.Height * right.Width);
        }

        private bool More(SizeD left, SizeD right)
        {
            return (left.Height * left.Width) >= (right.Height * right.Width);
        }

        /// <summary>
        /// Returns a fraction from 0 to 1, not a value out of 100, rounded to 2 decimals. An image
        /// side of 0 gives Infinity or NaN, which matches no bucket, so that entry is skipped.
        /// </summary>
        private SizeD CalculatePercentSize(Size size, Size imageSize)
        {
            return new SizeD(
                Math.Round(size.Width * 1d / imageSize.Width, 2),
                Math.Round(size.Height * 1d / imageSize.Height, 2));
        }
    }
}
