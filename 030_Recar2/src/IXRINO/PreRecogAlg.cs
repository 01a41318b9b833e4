/*
 * Finds candidate symbols by labeling the image at descending brightness thresholds with
 * BWLabelAlg and classifying the labeled objects through RecogUtility with a model processor.
 * Process and ProcessLocSymbols collect every symbol found at every level and sort them by
 * AverageX. SearchPlate only asks whether some level yields enough classified objects.
 */
namespace Recar2.IXRINO
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Dalledor;
    using Dalledor.Imaging;
    using Dalledor.Modeling;
    using Dalledor.Verify;

    public sealed class PreRecogAlg
    {
        private readonly BWLabelAlg _bwLabelAlg;

        public PreRecogAlg(BWLabelAlg bwLabelAlg)
        {
            Argument.IsNotNull(bwLabelAlg, "bwLabelAlg");

            _bwLabelAlg = bwLabelAlg;
        }

        /// <summary>
        /// Works on a clone of image and records the thresholds that produced symbols in
        /// context.PreRecogThresholds.
        /// </summary>
        public PreRecogSymbol[] Process(Matrix image, RecogZoneContext context, int minBrightness, int maxBrightness, int brightnessStep)
        {
            Argument.IsInRange((minBrightness <= maxBrightness), "maxBrightness",
                string.Format(CultureInfo.InvariantCulture, "minBrightness ({0}) > maxBrightness ({1}).", minBrightness, maxBrightness));

            var processor = context.MathModelProcessors.Generic;
            var matrix = image.Clone();
            // find suited model
            int idxI = -1;
            int idx1 = -1;
            var mapping = processor.Mapping;
            for (int i = 0; i < mapping.Count; i++)
            {
                switch (mapping[i])
                {
                    case '1':
                        idx1 = i;
                        break;
                    case 'I':
                        idxI = i;
                        break;
                }
            }
            // Only a capacity hint. A brightnessStep of zero throws DivideByZeroException here
            // because of the integer division.
            var thresholds = new List<byte>((maxBrightness - minBrightness) / brightnessStep + 1);
            var symbols = new List<PreRecogSymbol>();
            // Levels start one step below maxBrightness and stay above minBrightness, so neither
            // end is used. For example, min 40, max 200 and step 40 scan 160, 120 and 80.
            for (int bright = maxBrightness - brightnessStep; bright > minBrightness; bright -= brightnessStep)
            {
                var processedObjects = RecogUtility.GetSymbols(_bwLabelAlg, matrix, (byte)bright, processor, idxI, idx1);
                if (processedObjects.Any())
                {
                    symbols.AddRange(processedObjects);
                    thresholds.Add((byte)bright);
                }
            }
            // Thresholds come out in descending order, one for each level that found at least one
            // symbol.
            context.PreRecogThresholds = thresholds.ToArray();
            // List.Sort is not stable, so symbols with equal AverageX may come out in any order.
            symbols.Sort((a, b) => a.AverageX.CompareTo(b.AverageX));
            return symbols.ToArray();
        }

        /// <summary>
        /// Runs the same scan as Process, but with a processor supplied by the caller, on matrix
        /// itself rather than a clone, without the '1'/'I' indices and without recording
        /// thresholds. brightnessStep must be positive.
        /// </summary>
        public PreRecogSymbol[] ProcessLocSymbols(Matrix matrix, ModelProcessor processor, byte minBrightness, byte maxBrightness, int brightnessStep)
        {
            Argument.IsInRange((minBrightness <= maxBrightness), "maxBrightness",
                $"{nameof(maxBrightness)} ({maxBrightness}) <= {nameof(minBrightness)} ({minBrightness}).");
            Argument.IsPositive(brightnessStep, nameof(brightnessStep));

            var symbols = new List<PreRecogSymbol>();
            for (int bright = maxBrightness - brightnessStep; bright > minBrightness; bright -= brightnessStep)
            {
                var processedObjects = RecogUtility.GetSymbols(_bwLabelAlg, matrix, (byte)bright, processor);
                symbols.AddRange(processedObjects);
            }
            symbols.Sort((a, b) => a.AverageX.CompareTo(b.AverageX));
            return symbols.ToArray();
        }

        /// <summary>
        /// Returns true at the first level where more than two objects, that is at least three, get
        /// a non-negative class. It uses the same descending scan of levels as Process.
        /// </summary>
        public bool SearchPlate(Matrix image, Model modelData, byte minBrightness, byte maxBrightness, int brightnessStep)
        {
            Argument.IsInRange((minBrightness <= maxBrightness), "maxBrightness",
                string.Format(CultureInfo.InvariantCulture, "maxBrightness ({0}) <= minBrightness ({1}).", maxBrightness, minBrightness));

            var matrix = image.Clone();
            var processor = new ModelProcessor(modelData);
            for (int bright = maxBrightness - brightnessStep; bright > minBrightness; bright -= brightnessStep)
            {
                var okObjects = RecogUtility.ClassifyObjects(_bwLabelAlg, matrix, (byte)bright, processor).Count(s => s.Class >= 0);
                if (okObjects > 2)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Bounds of a candidate symbol, its AverageX (the key for left-to-right ordering) and its
    /// class index; SearchPlate counts Class &gt;= 0 as classified.
    /// </summary>
    public struct PreRecogSymbol
    {
        public readonly int Left;
        public readonly int Top;
        public readonly int Right;
        public readonly int Bottom;
        public readonly double AverageX;
        public readonly int Class;

        public PreRecogSymbol(int left, int top, int right, int bottom, double averageX, int @class)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
            AverageX = averageX;
            Class = @class;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "Left = {0}, Top = {1}, Right = {2}, Bottom = {3}, AverageX = {4}, Class = {5}",
                Left, Top, Right, Bottom, AverageX, Class);
        }
    }
}
