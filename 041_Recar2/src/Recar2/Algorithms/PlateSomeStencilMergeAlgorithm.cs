/*
 * Merges several readings of a plate that share one stencil by a weighted vote per symbol
 * position. Append adds each symbol's confidence, scaled by its reading's average, to one
 * dictionary per position keyed by character. ComposeNumber takes the character with the largest
 * summed weight, scales its share by its mean weight, drops it below the low limit, and orders
 * positions through the stencil before joining.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor.Verify;

namespace Recar2.Algorithms
{
    /// <summary>
    /// Объединяет разные варианты одного номера в один,
    /// когда все варианты номера относятся к одному шаблону.
    /// </summary>
    internal sealed class PlateSomeStencilMergeAlgorithm
    {
        private readonly PlateStencil _stencil;
        private readonly double _symbolConfidenceLowLimit;
        /// <summary>
        /// One dictionary per stencil position, indexed like variant.Symbols and created non-null
        /// in the constructor.
        /// </summary>
        private readonly Dictionary<string, CharData>[] _chars;


        private sealed class CharData
        {
            private int _count;


            public double ConfidenceSum
            {
                get;
                private set;
            }

            public double Confidence
            {
                // Mean of the added confidences: for example, 0.8 and 0.6 give 0.7.
                get { return (_count != 0) ? ConfidenceSum / _count : 0; }
            }


            public CharData(double confidence)
            {
                Add(confidence);
            }


            public void Add(double confidence)
            {
                Argument.IsInRange(0, confidence, 1, "confidence");

                ConfidenceSum += confidence;
                _count++;
            }
        }


        public PlateSomeStencilMergeAlgorithm(PlateStencil stencil, double symbolConfidenceLowLimit)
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
        /// Добавить к обрабатываемым вариантам номера. Все номера по одному шаблону.
        /// </summary>
        public void Append(SRVariant variant)
        {
            // Readings are indexed by stencil position up to SymbolCount, so each appended variant
            // must have at least that many symbols.
            Argument.IsTrue(variant.Stencil.Equals(_stencil), "variant", "Irrelevant stencil.");

            double confidenceMultiplier = variant.GetAverageConfidenceSymbolsWithoutUnrecog();

            for (int i = 0; i < _chars.Length; i++)
            {
                Dictionary<string, CharData> chars = _chars[i];
                Symbol symbol = variant.Symbols[i];
                double confidence = symbol.Confidence * confidenceMultiplier;

                CharData charData;
                if (chars.TryGetValue(symbol.Char, out charData))
                {
                    charData.Add(confidence);
                }
                else
                {
                    chars.Add(symbol.Char, new CharData(confidence));
                }
            }
        }

        /// <param name="unrecogSymbolCount">Количество нераспознанных символов в номере.</param>
        public string ComposeNumber(out int unrecogSymbolCount, out double confidence)
        {
            double confidenceSum = 0;
            unrecogSymbolCount = 0;
            // Declared once outside the loop. A position where no sum exceeds zero keeps the
            // previous peer, but its confidence is already 0, so the product stays 0.
            CharData bestPeerCharData = new CharData(1);
            string[] symbols = new string[_chars.Length];
            int symbolIndex = 0;
            int recognizedSymbolsCount = 0;
            foreach (Dictionary<string, CharData> chars in _chars)
            {
                // Лучшее значение для очередного символа.
                string bestChar = CommonConstants.UnrecognizedSymbol;
                double bestCharConfidence = 0;
                double charConfidenceSum = 0;
                foreach (var kv in chars)
                {
                    CharData charData = kv.Value;
                    charConfidenceSum += charData.ConfidenceSum;
                    if (charData.ConfidenceSum > bestCharConfidence)
                    {
                        bestCharConfidence = charData.ConfidenceSum;
                        bestChar = kv.Key;
                        bestPeerCharData = charData;
                    }
                }
                if (charConfidenceSum != 0)
                {
                    // For example, with "A" voted 0.8 and 0.6 (sum 1.4, mean 0.7) and "4" voted
                    // 0.6, the share is 1.4/2.0 = 0.7. Scaled by 0.7 it becomes 0.49, which a
                    // limit of 0.5 rejects.
                    bestCharConfidence /= charConfidenceSum;
                }
                // for not to be greater
                bestCharConfidence *= bestPeerCharData.Confidence;

                if (bestChar.IsUnrecognized() || bestCharConfidence < _symbolConfidenceLowLimit)
                {
                    bestCharConfidence = 0;
                    bestChar = CommonConstants.UnrecognizedSymbol;

                    // bestChar now holds the unrecognized symbol, so a position dropped for low
                    // confidence is counted here too.
                    if (bestChar.IsUnrecognized())
                    {
                        unrecogSymbolCount++;
                    }
                }

                confidenceSum += bestCharConfidence;

                // A position without an order is left out of the string and out of
                // recognizedSymbolsCount, although its confidence was already added to
                // confidenceSum.
                int? order = _stencil.GetOrder(symbolIndex);
                if (order != null)
                {
                    symbols[order.Value] = bestChar;
                    recognizedSymbolsCount++;
                }

                symbolIndex++;
            }

            confidence = (recognizedSymbolsCount != 0) ? confidenceSum / recognizedSymbolsCount : 0;

            // Slots left null concatenate as empty strings. A stencil with no symbols gives an
            // empty array, on which Aggregate throws InvalidOperationException.
            return symbols.Aggregate((s, n) => s + n);
        }
    }
}
