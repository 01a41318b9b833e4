/*
 * Merges several recognition readings of one plate stencil into a single plate number by weighted
 * voting at each position. The constructor creates one character tally per stencil position. Each
 * Append adds every symbol of a reading to its position's tally, weighted by the reading's average
 * symbol confidence. ComposeNumber then picks the heaviest character per position, scores it and
 * places it at its stencil output index. Tallies only grow, so ComposeNumber reflects every
 * reading appended so far and can be called repeatedly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor.Verify;

namespace Recar2.Algorithms
{
    /// <summary>
    /// Plate same stencil merge algorithm.
    /// </summary>
    sealed class PlateSameStencilMergeAlgorithm
    {
        private readonly PlateStencil _stencil;
        private readonly double _symbolConfidenceLowLimit;

        /// <summary>
        /// The index is the stencil position; each dictionary maps a character string to the summed
        /// and counted confidences it received at that position.
        /// </summary>
        private readonly Dictionary<string, CharData>[] _chars;

        /// <summary>
        /// Initialize new instance of <see cref="PlateSameStencilMergeAlgorithm"/>.
        /// </summary>
        /// <param name="stencil">Plate stencil.</param>
        /// <param name="symbolConfidenceLowLimit">Symbol confidence low limit.</param>
        public PlateSameStencilMergeAlgorithm(PlateStencil stencil, double symbolConfidenceLowLimit)
        {
            _stencil = stencil;
            _symbolConfidenceLowLimit = symbolConfidenceLowLimit;

            _chars = new Dictionary<string, CharData>[_stencil.SymbolCount];

            for (int i = 0; i < _stencil.SymbolCount; i++)
            {
                _chars[i] = new Dictionary<string, CharData>();
            }
        }

        /// <summary>
        /// Append recognition variant to process.
        /// </summary>
        /// <param name="variant">Recognition variant.</param>
        public void Append(SRVariant variant)
        {
            // The reading must use this stencil, so that its symbol positions line up one-to-one
            // with the tallies.
            Argument.IsTrue(variant.Stencil.Equals(_stencil), nameof(variant), "Unexpected variant stencil.");

            var averageSymbolConfidence = variant.GetAverageConfidenceSymbolsWithoutUnrecog();

            for (var charIndex = 0; charIndex < _chars.Length; charIndex++)
            {
                var chars = _chars[charIndex];

                var symbol = variant.Symbols[charIndex];

                // Example: symbol confidence 0.9 in a reading averaging 0.8 adds 0.72 to that
                // character's tally.
                var confidence = symbol.Confidence * averageSymbolConfidence;

                if (chars.TryGetValue(symbol.Char, out var charData))
                {
                    charData.Add(confidence);
                }
                else
                {
                    chars.Add(symbol.Char, new CharData(confidence));
                }
            }
        }

        /// <summary>
        /// Compose number from processed variants.
        /// </summary>
        /// <param name="reductionConfidenceCoefficient">Reduction confidence coefficient.</param>
        /// <param name="unrecognizedSymbolCount">Unrecognized symbol count.</param>
        /// <param name="confidence">Confidence.</param>
        /// <param name="coeffConfidence">Coefficient confidence.</param>
        /// <returns>Plate number.</returns>
        public string ComposeNumber(double reductionConfidenceCoefficient, out int unrecognizedSymbolCount, out double confidence, out double coeffConfidence)
        {
            var tempConfidence = 0.0;
            unrecognizedSymbolCount = 0;

            var anyCharData = new CharData(1);

            var chars = new string[_chars.Length];

            var knownSymbolCount = 0;

            for (var i = 0; i < _chars.Length; i++)
            {
                var symbolDictionary = _chars[i];

                var bestChar = CommonConstants.UnrecognizedSymbol;

                var bestConfidence = 0.0;
                var confidenceSum = 0.0;

                // Only a strictly greater sum replaces the leader, so when sums are equal the
                // character enumerated first stays.
                foreach (var kvp in symbolDictionary)
                {
                    var charData = kvp.Value;

                    confidenceSum += charData.ConfidenceSum;

                    if (charData.ConfidenceSum > bestConfidence)
                    {
                        bestConfidence = charData.ConfidenceSum;
                        bestChar = kvp.Key;
                        anyCharData = charData;
                    }
                }

                // Turns the leader's sum into its share of all votes at this position, then scales
                // it by the leader's mean. Example: 'A' with 1.2 over 2 readings and 'B' with 0.3
                // give 1.2 / 1.5 = 0.8, times 0.6 = 0.48.
                if (confidenceSum != 0)
                {
                    bestConfidence = bestConfidence / confidenceSum;
                }

                bestConfidence *= anyCharData.Confidence;

                // An unrecognized or weak winner becomes the unrecognized symbol and adds 0 to the
                // total.
                if (bestChar.IsUnrecognized() || bestConfidence < _symbolConfidenceLowLimit)
                {
                    bestConfidence = 0;
                    bestChar = CommonConstants.UnrecognizedSymbol;

                    unrecognizedSymbolCount++;
                }

                tempConfidence += bestConfidence;

                // GetOrder maps a stencil position to its index in the output text; positions
                // without one are still scored but are left out of the string and of
                // knownSymbolCount.
                var index = _stencil.GetOrder(i);

                if (index != null)
                {
                    chars[index.Value] = bestChar;
                    knownSymbolCount++;
                }
            }

            confidence = knownSymbolCount == 0 ? 0 : tempConfidence / knownSymbolCount;

            // Example: a total of 4.0 over 5 placed symbols gives confidence 0.8 and
            // coeffConfidence 4.0 × 0.64 = 2.56.
            coeffConfidence = tempConfidence * Math.Pow(confidence, 2);

            // Each position where any appended reading produced "#" multiplies the score by the
            // coefficient once; a coefficient of 0.9 with two such positions gives a factor of
            // 0.81.
            var reductionCount = _chars.Where(x => x.ContainsKey("#")).Count();
            coeffConfidence *= Math.Pow(reductionConfidenceCoefficient, reductionCount);

            // String.Concat treats unset (null) slots as empty.
            return string.Concat(chars);
        }

        /// <summary>
        /// Char data.
        /// </summary>
        sealed class CharData
        {
            /// <summary>
            /// Counts Add calls. The constructor makes it start at 1, so Confidence is the mean of
            /// the added confidences.
            /// </summary>
            int _count;

            public double ConfidenceSum { get; private set; }

            public double Confidence => _count == 0 ? 0 : ConfidenceSum / _count;

            public CharData(double confidence)
            {
                Add(confidence);
            }

            public void Add(double confidence)
            {
                ConfidenceSum += confidence;
                _count++;
            }
        }
    }
}
