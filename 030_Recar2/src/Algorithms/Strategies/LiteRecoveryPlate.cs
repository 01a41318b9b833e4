/*
 * Recovers a plate from the statements matched to one stencil layout. It picks the statement with
 * the most recognized symbols, breaking ties by confidence. For each statement it rebuilds symbol
 * rectangles from the stencil and recognizes them. It can also recognize again at the detected
 * candidate positions and merge the results. Finally, it can refine with a second pass built from
 * the symbols already recognized.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Recar2.Models;
using Dalledor;
using Dalledor.IPL;
using Dalledor.Primitives;

namespace Recar2.Algorithms.Strategies
{
    internal sealed class LiteRecoveryPlate : RecoveryPlateBase
    {
        public LiteRecoveryPlate(BWLabelAlg bwLabelAlg) 
            : base(bwLabelAlg)
        {
        }

        
        

        protected override Symbol[] ProcessForSymbolsLayout(
            RecogZoneContext context,
            ISymbolRecognizer symbolRecognizer,
            StencilSymbolLayout layout,
            IReadOnlyList<int[]> statements,
            out int symbolCount, 
            out double maxConfidence)
        {
            // If no statement reaches MinAllowRecogSymbolCount, the method returns null with both
            // outputs left at 0.
            maxConfidence = 0;
            symbolCount = 0;

            var parameters = context.Parameters;
            var preCoords = context.PreRecogSymbolCoords;
            Symbol[] bestSymbols = null;
            foreach (int[] statement in statements)
            {
                var foundIndexes = new List<int>(statement.Length);
                var stencilIndexes = new List<int>(statement.Length);
                for (int j = 0; j < statement.Length; j++)
                {
                    // Zero marks an unmatched position, and a value v at position j pairs j with v
                    // - 1. For statement [0, 3, 1], foundIndexes is [1, 2] and stencilIndexes is
                    // [2, 0].
                    if (statement[j] != 0)
                    {
                        foundIndexes.Add(j);
                        stencilIndexes.Add(statement[j] - 1);
                    }
                }

                var symbolBounds = RestoreSymbolBoundsByStencil(layout, preCoords, foundIndexes.ToArray(),
                    stencilIndexes.ToArray(), false);

                // A statement whose restored rectangles include a negative width or height is
                // skipped before any recognition.
                if (symbolBounds.Any(r => r.Width < 0 || r.Height < 0))
                    continue;

                var symbols = RecognizeSymbols(symbolRecognizer, context, layout, symbolBounds, stencilIndexes,
                    parameters.SymbolRecogMinProbability);

                if (parameters.ReplaceStencilSymbPosition)
                {
                    // The restored rectangles are replaced by detected candidates using the
                    // intersection threshold. Those are recognized again, and the two results are
                    // merged per layout position.
                    var symbCoordsZon = ReplaceCoords(symbolBounds, preCoords, parameters.ThSymbolsIntersection);
                    var symbolsZon = RecognizeSymbols(symbolRecognizer, context, layout, symbCoordsZon, stencilIndexes,
                        parameters.SymbolRecogMinProbability);
                    symbols = MergeSymbols(symbols, symbolsZon, layout);
                }

                var recognizedIndices = new List<int>(symbols.Length);
                for (var index = 0; index < symbols.Length; index++)
                {
                    if (symbols[index].IsRecognized)
                        recognizedIndices.Add(index);
                }

                // Немного уточнить решение за счет повторного распознавания сразу только по совпавшим символам к стенсиле.
                if (parameters.RecognTryRecoveryPlateNeuro && symbolRecognizer.ResultCanBeRefined && recognizedIndices.Count > 1)
                {
                    // Refinement needs at least two recognized symbols. Bounds are restored from
                    // the rectangles of the recognized symbols, with those same positions used as
                    // both index lists.
                    var symbolBoundsN = RestoreSymbolBoundsByStencil(layout, symbolBounds, recognizedIndices.ToArray(),
                        recognizedIndices.ToArray(), true);
                    var n_symbols = RecognizeSymbols(symbolRecognizer, context, layout, symbolBoundsN, stencilIndexes,
                        parameters.SymbolRecogMinProbability);
                    for (int i = 0; i < layout.Symbols.Length; i++)
                    {
                        var strokaSymbol = layout.IsCorrectSymbol(symbols[i].Char, i)
                            ? symbols[i]
                            : Symbol.Undefined;
                        var n_strokaSymbol = layout.IsCorrectSymbol(n_symbols[i].Char, i)
                            ? n_symbols[i]
                            : Symbol.Undefined;
                        // The condition reduces to the refined symbol being valid for the layout
                        // at position i. The refined symbol then replaces the original only when
                        // it is more confident.
                        if ((strokaSymbol.IsUndefined && !n_strokaSymbol.IsUndefined) ||
                            (!strokaSymbol.IsUndefined && !n_strokaSymbol.IsUndefined))
                        {
                            if (n_symbols[i].Confidence > symbols[i].Confidence)
                                symbols[i] = n_symbols[i].Clone();
                        }
                    }

                    // Recognized positions are counted again because refinement may have replaced
                    // symbols.
                    recognizedIndices.Clear();
                    for (var index = 0; index < symbols.Length; index++)
                    {
                        if (symbols[index].IsRecognized)
                            recognizedIndices.Add(index);
                    }
                }

                int statCount = recognizedIndices.Count;
                // Если выбранная последовательность символов не очень длинная то проверяем достоверность.
                if (statCount >= parameters.MinAllowRecogSymbolCount)
                {
                    double symbolsConf = GetTotalConfidence(symbols, recognizedIndices);
                    // More recognized symbols always win, and confidence only breaks ties. Five
                    // symbols at 0.6 lose to five at 0.7, and both lose to six at 0.4.
                    if (statCount > symbolCount || (statCount == symbolCount && symbolsConf > maxConfidence))
                    {
                        symbolCount = statCount;
                        maxConfidence = symbolsConf;
                        bestSymbols = symbols;
                    }

                }
            }

            return bestSymbols;
        }
    }
}
