/*
 * Turns stencil matches of pre-recognized symbols into scored plate variants, then picks the best
 * variant per localization zone. For each stencil, every match hypothesis is fitted through
 * RestoreCharsPosition to predict rectangles for the stencil positions. Each rectangle is read by
 * a symbol recognizer: a neural-net pool when the context has one, otherwise a math-model
 * processor. The readings are then reconciled with the pre-recognized symbols. The hypothesis with
 * the most recognized symbols, then the highest probability product, becomes that stencil's
 * result, and SelectPlate later keeps one SRVariant per zone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Dalledor;
using Dalledor.IPL;
using Dalledor.Imaging;
using Dalledor.Modeling;

using Recar2.Algorithms;

namespace Recar2.IXRINO
{
    #region RecoveryPlate

    /// <summary>
    /// Holds one recognizer of each kind, created once per instance. Process and ProcessLite choose
    /// between them on every call from the context, so one instance serves contexts with and
    /// without neural-net recognizers.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    internal sealed class RecoveryPlate
    {
        /// <summary>
        /// Factor applied to a reading's probability when its position was matched by a
        /// pre-recognized symbol that the stencil rejects there. For example, 0.9 becomes 0.9 ×
        /// 0.85 = 0.765, so such positions weigh less in the product that ranks hypotheses.
        /// </summary>
        private const double CoefReduceProbability = 0.85;
        private readonly ISymbolRecognizer _neuroNetSymbolRecognizer;
        private readonly ISymbolRecognizer _mathModelsSymbolRecognizer;

        /// <summary>
        /// Requires a non-null BWLabelAlg, which is passed only to the math-model recognizer.
        /// </summary>
        public RecoveryPlate(BWLabelAlg bwLabelAlg)
        {
            Verify.Argument.IsNotNull(bwLabelAlg, nameof(bwLabelAlg));
            _neuroNetSymbolRecognizer = new NeuroNetSymbolRecognizer();
            _mathModelsSymbolRecognizer = new MathModelSymbolRecognizer(bwLabelAlg);
        }

        /// <summary>
        /// Lazily yields one SRVariant per stencil whose best hypothesis exists and has no more
        /// than maxAllowUnrecogSymbolCount unrecognized symbols. Recognition runs only while the
        /// caller enumerates the result.
        /// </summary>
        public IEnumerable<SRVariant> Process(RecogZoneContext context, IEnumerable<SymbolStatementVariants> symbolStatements, int maxAllowUnrecogSymbolCount,
            bool recognTryRecoveryPlateNeuro, int recognMinRecognCharCnt, double objectFiltrMinP, bool replaceStencilSymbPosition, double thSymbolsIntersection)
        {
            ISymbolRecognizer symbolRecognizer;

            // The neural-net recognizer is used whenever the context carries neural-net
            // recognizers. Without them, the math-model recognizer is used and the second recovery
            // pass is switched off regardless of the caller's flag.
            if (context.NeuroNetRecognizers != null)
                symbolRecognizer = _neuroNetSymbolRecognizer;
            else
            {
                symbolRecognizer = _mathModelsSymbolRecognizer;
                recognTryRecoveryPlateNeuro = false;
            }

            // Each element pairs a stencil with its list of match hypotheses. Stencils are handled
            // independently, and a null result or too many unrecognized symbols silently drops
            // that stencil.
            foreach (var i in symbolStatements)
            {
                VariantEstimate dEstimate;

                var recognizedChars = ProcessForStencil(context, symbolRecognizer, i.Stencil, i.SymbolStatements, replaceStencilSymbPosition,
                    thSymbolsIntersection, recognTryRecoveryPlateNeuro, recognMinRecognCharCnt, objectFiltrMinP, out dEstimate);

                if (recognizedChars != null && recognizedChars.Count(symbol => symbol.IsUnrecognized) <= maxAllowUnrecogSymbolCount)
                    yield return new SRVariant(i.Stencil, context.LocZone, recognizedChars, dEstimate);
            }
        }

        /// <summary>
        /// Evaluates every hypothesis in charPos for one stencil and returns the best symbol array,
        /// or null when none passes; estimate gets the best probability product (0.0 if none) and
        /// the stencil weight. In a hypothesis, entry k refers to pre-recognized symbol k: 0 means
        /// unmatched, and a value n means it sits at stencil position n-1.
        /// </summary>
        private static Symbol[] ProcessForStencil(RecogZoneContext context, ISymbolRecognizer symbolRecognizer, PlateStencil stencil, IReadOnlyList<int[]> charPos,
            bool replaceStencilSymbPosition, double thSymbolsIntersection, bool recognTryRecoveryPlate, int recognMinRecognCharCnt, double objectFiltrMinP,
            out VariantEstimate estimate)
        {
            var maxRecognCharNum = 0;
            var maxProbSumm = 0.0;
            var preRecogCharsVariants = context.PreRecogSymbols;
            var preRecogRects = context.PreRecogSymbolCoords;
            Symbol[] bestSymbols = null;

            foreach (var i in charPos)
            {
                // Indexes of the matched pre-recognized symbols and, in parallel, their zero-based
                // stencil positions. For example, i = {0, 1, 3} gives {1, 2} in tmpIdxNbr and {0,
                // 2} in tmpIdxFnd.
                var tmpIdxNbr = new List<int>(i.Length);
                var tmpIdxFnd = new List<int>(i.Length);

                for (var k = 0; k < i.Length; k++)
                {
                    if (i[k] == 0) continue;

                    tmpIdxNbr.Add(k);
                    tmpIdxFnd.Add(i[k] - 1);
                }

                // Fits the stencil layout to the matched rectangles. The first index array selects
                // from preRecogRects and the second selects stencil symbols; the returned
                // rectangles are then indexed by stencil position.
                var tmpRect = RestoreCharsPosition(stencil, preRecogRects, tmpIdxNbr.ToArray(), tmpIdxFnd.ToArray());

                // A predicted rectangle with negative width or height makes the fit unusable, so
                // the whole hypothesis is skipped.
                if (tmpRect.Any(r => r.Width < 0 || r.Height < 0))
                    continue;

                Symbol[] recognizedChars = null;

                // With replacement on, positions are read twice: at the predicted rectangles, and
                // with each predicted rectangle swapped for an overlapping pre-recognized one.
                // MergeRecognChar keeps the better reading per position.
                if (replaceStencilSymbPosition)
                {
                    Symbol[] recognizedChars1 = null;
                    var tmpRect1 = ReplaceCoords(tmpRect, preRecogRects, thSymbolsIntersection);

                    recognizedChars1 = RecognizeSymbols(symbolRecognizer, context, stencil, tmpRect1, objectFiltrMinP);
                    recognizedChars = RecognizeSymbols(symbolRecognizer, context, stencil, tmpRect, objectFiltrMinP);
                    recognizedChars = MergeRecognChar(recognizedChars, recognizedChars1, stencil);
                }
                else
                    recognizedChars = RecognizeSymbols(symbolRecognizer, context, stencil, tmpRect, objectFiltrMinP);

                // Reconciles readings with pre-recognized symbols. A matched pre-recognized symbol
                // that fits its stencil position replaces the reading if the reading does not fit
                // or is less probable. If it does not fit, the reading stays but its probability
                // is scaled by CoefReduceProbability.
                for (var k = 0; k < i.Length; k++)
                {
                    var incChar = k;
                    var validKIdx = i[k];
                    // The pre-recognized characters are indexed by k, like the rectangles passed
                    // to RestoreCharsPosition above.
                    var preRecognChar = preRecogCharsVariants[incChar].Char;

                    if (validKIdx != 0 && stencil.IsCorrectSymbol(preRecognChar, validKIdx - 1))
                    {
                        var tmpChar = Symbol.Undefined;

                        if (stencil.IsCorrectSymbol(recognizedChars[validKIdx - 1].Char, validKIdx - 1))
                            tmpChar = recognizedChars[validKIdx - 1].Clone();

                        if (tmpChar.IsUndefined || preRecogCharsVariants[incChar].Probability > recognizedChars[validKIdx - 1].Probability)
                            recognizedChars[validKIdx - 1] = preRecogCharsVariants[incChar].Clone();
                    }
                    else
                    {
                        // Unmatched entries (0) and positions past the end of the readings are
                        // left untouched.
                        if (validKIdx > 0 && validKIdx <= recognizedChars.Length)
                        {
                            var oldProbability = recognizedChars[validKIdx - 1].Probability;
                            recognizedChars[validKIdx - 1].SetProbability(oldProbability * CoefReduceProbability);
                        }
                    }
                }

                // Lists, in ascending order, the positions whose final symbol counts as
                // recognized.
                var validChars = new List<int>(recognizedChars.Length);

                for (var k = 0; k < recognizedChars.Length; k++)
                {
                    if (recognizedChars[k].IsRecognized)
                        validChars.Add(k);
                }

                var recognedSymCnt = validChars.Count;

                // Second recovery pass: with at least two recognized positions, the stencil is
                // refitted from only those positions' rectangles and every position is read again.
                // The same indexes serve as rectangle and stencil indexes here.
                if (recognTryRecoveryPlate && recognedSymCnt >= 2)
                {
                    var tmpRect2 = RestoreCharsPosition(stencil, tmpRect, validChars.ToArray(), validChars.ToArray());
                    var recognizedChars1 = RecognizeSymbols(symbolRecognizer, context, stencil, tmpRect2, objectFiltrMinP);

                    for (var k = 0; k < stencil.SymbolCount; k++)
                    {
                        var tmpChar = stencil.IsCorrectSymbol(recognizedChars[k].Char, k) ? recognizedChars[k] : Symbol.Undefined;
                        var tmpChar1 = stencil.IsCorrectSymbol(recognizedChars1[k].Char, k) ? recognizedChars1[k] : Symbol.Undefined;

                        // A re-read symbol that fits its stencil position replaces the current one
                        // when it is more probable, whether or not the current one fits. A re-read
                        // that does not fit is ignored.
                        if (tmpChar.IsUndefined && !tmpChar1.IsUndefined || !tmpChar.IsUndefined && !tmpChar1.IsUndefined)
                        {
                            if (recognizedChars1[k].Probability > recognizedChars[k].Probability)
                                recognizedChars[k] = recognizedChars1[k].Clone();
                        }
                    }

                    // Recounts recognized positions, because the second pass may have changed
                    // them.
                    validChars = new List<int>(recognizedChars.Length);

                    for (var k = 0; k < recognizedChars.Length; k++)
                    {
                        if (recognizedChars[k].IsRecognized)
                            validChars.Add(k);
                    }

                    recognedSymCnt = validChars.Count;
                }

                // Hypotheses with fewer than recognMinRecognCharCnt recognized symbols are not
                // ranked.
                if (recognedSymCnt >= recognMinRecognCharCnt)
                {
                    var probSumm = 1.0;
                    var validIdx = 0;

                    // Multiplies the probabilities of recognized positions only; validIdx advances
                    // through validChars in step with k because both ascend. For example, 0.9 and
                    // 0.8 give 0.72.
                    for (var k = 0; k < recognizedChars.Length; k++)
                    {
                        for (var l = validIdx; l < validChars.Count; l++)
                        {
                            if (k == validChars[l])
                            {
                                probSumm *= recognizedChars[k].Probability;
                                validIdx = l + 1;
                                break;
                            }
                        }
                    }

                    // More recognized symbols always wins, and on a tie the higher product wins.
                    // An equal product keeps the earlier hypothesis, and the winning array is kept
                    // by reference.
                    if (recognedSymCnt > maxRecognCharNum || recognedSymCnt == maxRecognCharNum && probSumm > maxProbSumm)
                    {
                        maxRecognCharNum = recognedSymCnt;
                        maxProbSumm = probSumm;
                        bestSymbols = recognizedChars;
                    }
                }
            }
            estimate = new VariantEstimate(maxProbSumm, stencil.Weight);
            return bestSymbols;
        }

        /// <summary>
        /// Reads the rectangle at each index, treating the index as its stencil position. A
        /// recognizer that reports itself thread-safe runs positions in parallel, each writing only
        /// its own slot of results; otherwise positions run in order.
        /// </summary>
        private static Symbol[] RecognizeSymbols(ISymbolRecognizer symbolRecognizer, RecogZoneContext context, PlateStencil stencil,
            IReadOnlyList<Rectangle> symbolsBounds, double minimumSymbolProbability)
        {
            var results = new Symbol[symbolsBounds.Count];

            if (symbolRecognizer.IsThreadSafe)
            {
                Parallel.For(0, symbolsBounds.Count, position =>
                {
                    results[position] = RecognizeSymbol(context, stencil, symbolRecognizer, symbolsBounds[position], position, minimumSymbolProbability);
                });
            }
            else
            {
                for (var position = 0; position < symbolsBounds.Count; position++)
                    results[position] = RecognizeSymbol(context, stencil, symbolRecognizer, symbolsBounds[position], position, minimumSymbolProbability);
            }

            return results;
        }

        /// <summary>
        /// Returns an array with the same length and order as coords1. Each rectangle is replaced
        /// by the first rectangle in coords2 that overlaps it by at least thIntersection, or kept
        /// if none does.
        /// </summary>
        private static Rectangle[] ReplaceCoords(Rectangle[] coords1, Rectangle[] coords2, double thIntersection)
        {
            var resRects = new Rectangle[coords1.Length];
            var resIdx = 0;

            foreach (var i in coords1)
            {
                var tmp = false;

                foreach (var j in coords2)
                {
                    if ((tmp = CheckIntersectRectangles(i, j, thIntersection)))
                    {
                        resRects[resIdx] = j;
                        resIdx++;
                        break;
                    }
                }

                if (!tmp)
                {
                    resRects[resIdx] = i;
                    resIdx++;
                }
            }
            return resRects;
        }

        /// <summary>
        /// Divides the intersection area by each rectangle's area, and the smaller share must reach
        /// thIntersection. For example, 10×10 rectangles at X 0 and X 5 overlap 5×10 = 50, giving
        /// shares 0.5 and 0.5. Rectangles that only touch or do not meet fail.
        /// </summary>
        private static bool CheckIntersectRectangles(Rectangle coord1, Rectangle coord2, double thIntersection)
        {
            var res = false;
            var nLeft = Math.Max(coord1.Left, coord2.Left);
            var nTop = Math.Max(coord1.Top, coord2.Top);
            var nRight = Math.Min(coord1.Right, coord2.Right);
            var nBottom = Math.Min(coord1.Bottom, coord2.Bottom);

            if (nRight > nLeft && nBottom > nTop)
            {
                var square = (double)(nRight - nLeft) * (nBottom - nTop);
                var square1 = coord1.Height * coord1.Width;
                var square1Part = square / square1;

                var square2 = coord2.Height * coord2.Width;
                var square2Part = square / square2;

                if (Math.Min(square1Part, square2Part) >= thIntersection)
                    res = true;
            }
            return res;
        }

        /// <summary>
        /// Each position starts from a copy of the first reading. It takes the second when both fit
        /// the stencil and the second is more probable, or when only the second fits; if neither
        /// fits, the first stays. Arrays of different lengths return recognChars1 itself, unmerged.
        /// </summary>
        private static Symbol[] MergeRecognChar(Symbol[] recognChars1, Symbol[] recognChars2, PlateStencil stencil)
        {
            if (recognChars1.Length != recognChars2.Length)
                return recognChars1;

            var recognChars = new Symbol[recognChars1.Length];

            for (var i = 0; i < recognChars1.Length; i++)
            {
                recognChars[i] = recognChars1[i].Clone();

                var result1 = stencil.IsCorrectSymbol(recognChars1[i].Char, i);
                var result2 = stencil.IsCorrectSymbol(recognChars2[i].Char, i);

                if (result1 && result2 && recognChars2[i].Probability > recognChars1[i].Probability)
                    recognChars[i] = recognChars2[i].Clone();

                if (!result1 && result2)
                    recognChars[i] = recognChars2[i].Clone();
            }

            return recognChars;
        }

        /// <summary>
        /// Shifts bounds one pixel up and left and grows it by one, treating right and bottom as
        /// inclusive. For example, X 5 with width 10 gives left 4, inclusive right 14 and width 11.
        /// A rectangle reaching outside the frame is returned unrecognized without calling the
        /// recognizer.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static Symbol RecognizeSymbol(RecogZoneContext context, PlateStencil stencil, ISymbolRecognizer symbolRecognizer, Rectangle bounds,
            int position, double minimumSymbolProbability)
        {
            var matrix = context.Frame;
            var height = matrix.Height;
            var width = matrix.Width;
            var left = bounds.Left - 1;
            var top = bounds.Top - 1;
            var right = bounds.Right - 1;
            var bottom = bounds.Bottom - 1;
            var rect = new Rectangle(left, top, right - left + 1, bottom - top + 1);

            if (left < 0 || right >= width || top < 0 || bottom >= height)
                return Symbol.CreateUnrecognized(rect);

            var result = symbolRecognizer.Recognize(context, stencil, position, rect);

            // A null result, or a recognized result below minimumSymbolProbability, becomes an
            // unrecognized symbol at rect.
            if (result is null || result.IsRecognized && result.Probability < minimumSymbolProbability)
                result = Symbol.CreateUnrecognized(rect);

            return result;
        }

        /// <summary>
        /// Converts the double-valued rectangles from FastCalcXeim into integer rectangles that
        /// enclose them.
        /// </summary>
        private static Rectangle[] RestoreCharsPosition(PlateStencil stencil, Rectangle[] symbolCoords, int[] idxFnd, int[] idxNbr)
        {
            return Array.ConvertAll(FastCalcXeim(stencil, symbolCoords, idxFnd, idxNbr), r => r.ToRectangle());
        }

        /// <summary>
        /// Pairs each selected stencil symbol (idxNbr) with its found rectangle (idxFnd); the two
        /// arrays must have equal length. It computes coefficients from the stencil rectangles with
        /// RecogMath.CalcCoefs and passes them, the pairs and the full stencil symbol list to
        /// RecogMath.GetXeimCoords.
        /// </summary>
        private static SymbolRectangle[] FastCalcXeim(PlateStencil stencil, Rectangle[] symbolRects, int[] idxFnd, int[] idxNbr)
        {
            var foundRects = new Rectangle[idxFnd.Length];
            var stencilRects = new SymbolRectangle[idxFnd.Length];
            var stencilSymbols = stencil.Symbols;

            for (var k = 0; k < idxFnd.Length; k++)
            {
                stencilRects[k] = new SymbolRectangle(stencilSymbols[idxNbr[k]]);
                foundRects[k] = symbolRects[idxFnd[k]];
            }

            var coefs = RecogMath.CalcCoefs(stencilRects);

            return RecogMath.GetXeimCoords(stencilRects, foundRects, stencilSymbols, coefs);
        }

        /// <summary>
        /// Follows the same flow as Process, but each stencil goes through ProcessForStencilLite.
        /// </summary>
        public IEnumerable<SRVariant> ProcessLite(RecogZoneContext context, IEnumerable<SymbolStatementVariants> symbolStatements, int maxAllowUnrecogSymbolCount,
            bool recognTryRecoveryPlateNeuro, int recognMinRecognCharCnt, double objectFiltrMinP, bool replaceStencilSymbPosition, double thSymbolsIntersection)
        {
            var symbolRecognizer = _mathModelsSymbolRecognizer;

            if (context.NeuroNetRecognizers != null)
                symbolRecognizer = _neuroNetSymbolRecognizer;
            else
                recognTryRecoveryPlateNeuro = false;

            foreach (var statement in symbolStatements)
            {
                VariantEstimate variantEstimate;

                var symbols = ProcessForStencilLite(context, symbolRecognizer, statement.Stencil, statement.SymbolStatements, replaceStencilSymbPosition,
                    thSymbolsIntersection, recognTryRecoveryPlateNeuro, recognMinRecognCharCnt, objectFiltrMinP, out variantEstimate);

                if (symbols == null)
                    continue;

                if (symbols.Count(symbol => symbol.IsUnrecognized) <= maxAllowUnrecogSymbolCount)
                    yield return new SRVariant(statement.Stencil, context.LocZone, symbols, variantEstimate);
            }
        }

        /// <summary>
        /// Like ProcessForStencil, except pre-recognized symbols contribute only their rectangles.
        /// No reading is replaced by a pre-recognized character, and no probability is reduced.
        /// </summary>
        private static Symbol[] ProcessForStencilLite(RecogZoneContext context, ISymbolRecognizer symbolRecognizer, PlateStencil stencil, IReadOnlyList<int[]> charPos,
            bool replaceStencilSymbPosition, double thSymbolsIntersection, bool recognTryRecoveryPlate, int recognMinRecognCharCnt, double objectFiltrMinP,
            out VariantEstimate estimate)
        {
            var bestCount = 0;
            var bestProbability = 0.0;
            var preRecogRects = context.PreRecogSymbolCoords;
            Symbol[] result = null;

            foreach (var statement in charPos)
            {
                var foundIndexes = new List<int>(statement.Length);
                var stencilIndexes = new List<int>(statement.Length);

                for (var k = 0; k < statement.Length; k++)
                {
                    if (statement[k] != 0)
                    {
                        foundIndexes.Add(k);
                        stencilIndexes.Add(statement[k] - 1);
                    }
                }

                var rects = RestoreCharsPosition(stencil, preRecogRects, foundIndexes.ToArray(), stencilIndexes.ToArray());

                if (rects.Any(r => r.Width < 0 || r.Height < 0))
                    continue;

                Symbol[] symbols;

                if (replaceStencilSymbPosition)
                {
                    var replacedRects = ReplaceCoords(rects, preRecogRects, thSymbolsIntersection);
                    var replacedSymbols = RecognizeSymbols(symbolRecognizer, context, stencil, replacedRects, objectFiltrMinP);

                    symbols = RecognizeSymbols(symbolRecognizer, context, stencil, rects, objectFiltrMinP);
                    symbols = MergeRecognChar(symbols, replacedSymbols, stencil);
                }
                else
                    symbols = RecognizeSymbols(symbolRecognizer, context, stencil, rects, objectFiltrMinP);

                var recognizedPositions = new List<int>(symbols.Length);

                for (var k = 0; k < symbols.Length; k++)
                {
                    if (symbols[k].IsRecognized)
                        recognizedPositions.Add(k);
                }

                if (recognTryRecoveryPlate && recognizedPositions.Count >= 2)
                {
                    var recoveredRects = RestoreCharsPosition(stencil, rects, recognizedPositions.ToArray(), recognizedPositions.ToArray());
                    var recoveredSymbols = RecognizeSymbols(symbolRecognizer, context, stencil, recoveredRects, objectFiltrMinP);

                    for (var k = 0; k < stencil.SymbolCount; k++)
                    {
                        var current = stencil.IsCorrectSymbol(symbols[k].Char, k) ? symbols[k] : Symbol.Undefined;
                        var recovered = stencil.IsCorrectSymbol(recoveredSymbols[k].Char, k) ? recoveredSymbols[k] : Symbol.Undefined;

                        // The recovered reading replaces the current one whenever it fits the
                        // stencil position and is more probable, regardless of the current
                        // reading.
                        if ((current.IsUndefined || !current.IsUndefined) && !recovered.IsUndefined &&
                            recoveredSymbols[k].Probability > symbols[k].Probability)
                        {
                            symbols[k] = recoveredSymbols[k].Clone();
                        }
                    }

                    recognizedPositions = new List<int>(symbols.Length);

                    for (var k = 0; k < symbols.Length; k++)
                    {
                        if (symbols[k].IsRecognized)
                            recognizedPositions.Add(k);
                    }
                }

                var recognizedCount = recognizedPositions.Count;

                // Hypotheses with too few recognized symbols are skipped before scoring.
                if (recognizedCount < recognMinRecognCharCnt)
                    continue;

                var probability = 1.0;

                foreach (var position in recognizedPositions)
                    probability *= symbols[position].Probability;

                // More recognized symbols wins, with ties going to the higher product. The earlier
                // hypothesis keeps an equal product.
                if (recognizedCount > bestCount || recognizedCount == bestCount && probability > bestProbability)
                {
                    bestCount = recognizedCount;
                    bestProbability = probability;
                    result = symbols;
                }
            }

            estimate = new VariantEstimate(bestProbability, stencil.Weight);
            return result;
        }

        /// <summary>
        /// Reads a symbol with the neural-net pool configured for the stencil position. It reports
        /// itself thread-safe, so RecognizeSymbols may read positions in parallel.
        /// </summary>
        private sealed class NeuroNetSymbolRecognizer : ISymbolRecognizer
        {
            public bool IsThreadSafe => true;

            public Symbol Recognize(RecogZoneContext context, PlateStencil stencil, int position, Rectangle rect)
            {
                Verify.Argument.IsNotNull(context, nameof(context));
                Verify.Argument.IsNotNull(stencil, nameof(stencil));
                Verify.Argument.IsTrue(context.IsActive, nameof(context), "Specified recognition context is not active.");
                Verify.Argument.IsValidStencilPosition(stencil, position, nameof(position));
                Verify.Argument.IsValidMatrixRect(context.Frame, rect, nameof(rect));

                // Rectangles under 2 pixels in both width and height are not read; a narrow but
                // tall one still is.
                if (rect.Width < 2 && rect.Height < 2)
                    return Symbol.CreateUnrecognized(rect);

                var recognizersPool = GetNeuroNetRecognizerPool(context, stencil, position);
                var result = recognizersPool.Recognize(context.Frame, rect, stencil.Color);
                // A result counts only if it is recognized and allowed at this stencil position;
                // otherwise an unrecognized symbol is returned.
                var isCorrectSymbol = !result.Char.IsUnrecognized() && stencil.IsCorrectSymbol(result.Char, position);

                if (isCorrectSymbol)
                {
                    var alphabetGroup = stencil.GetAlphabetGroup(position);

                    if (alphabetGroup.SymbolReplacementTable != null)
                    {
                        // If the position's alphabet group maps the character to a different one,
                        // the replacement is taken with probability 1.0.
                        var c = alphabetGroup.SymbolReplacementTable.Replace(result.Char);

                        if (c != result.Char)
                            result = new NetOutput(c, 1.0);
                    }
                }

                if (!isCorrectSymbol)
                    return Symbol.CreateUnrecognized(rect);
                else
                    return new Symbol(result.Char, rect, result.Probability);
            }

            /// <summary>
            /// Throws InvalidOperationException naming the model id when the context has no
            /// neural-net recognizers, or none for the recognizer id of this stencil position.
            /// </summary>
            private static NeuroNetRecognizersPool GetNeuroNetRecognizerPool(RecogZoneContext context, PlateStencil stencil, int position)
            {
                if (context.NeuroNetRecognizers is null)
                {
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture,
                        "Для модели '{0}' не определены нейросетевые распознаватели.", context.Model.Id));
                }

                var recognizerId = stencil.GetRecognizerIdForPosition(position);
                var recognizersPool = context.NeuroNetRecognizers.TryGetRecognizersPool(recognizerId);

                if (recognizersPool is null)
                {
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture,
                        "Для модели '{0}' не определен нейросетевой распознаватель '{1}'.", context.Model.Id, recognizerId));
                }

                return recognizersPool;
            }
        }

        /// <summary>
        /// Reads a symbol by trying thresholds on a copy of the rectangle and classifying the
        /// candidates found with a math-model processor. It reports itself not thread-safe, so
        /// RecognizeSymbols reads positions one after another.
        /// </summary>
        private sealed class MathModelSymbolRecognizer : ISymbolRecognizer
        {
            private readonly BWLabelAlg _bwLabelAlg;

            public MathModelSymbolRecognizer(BWLabelAlg bwLabelAlg)
            {
                Verify.Argument.IsNotNull(bwLabelAlg, nameof(bwLabelAlg));
                _bwLabelAlg = bwLabelAlg;
            }

            public bool IsThreadSafe => false;

            /// <summary>
            /// Tries the distinct thresholds from highest to lowest, skipping those above the
            /// matrix maximum. It stops at the first threshold below the minimum or the first that
            /// yields candidates. For example, {200, 150, 150, 90} with min 100 and max 180 tries
            /// only 150. Candidates come back sorted by AverageX.
            /// </summary>
            private IReadOnlyList<PreRecogSymbol> ProcessSmvModel(Matrix matrix, ModelProcessor processor, byte[] ths)
            {
                Analyzing.MinMax(matrix, out byte min, out byte max);
                var hList = ths.Distinct().OrderByDescending(tmpBr => tmpBr);
                var recogList = new List<PreRecogSymbol>();

                foreach (var tmpBr in hList)
                {
                    if (tmpBr > max)
                        continue;

                    if (tmpBr < min)
                        break;

                    var tmpHyps = RecogUtility.GetSymbols(_bwLabelAlg, matrix, tmpBr, processor, new int[0]);

                    recogList.AddRange(tmpHyps);

                    if (recogList.Any())
                        break;
                }

                recogList.Sort((a, b) => a.AverageX.CompareTo(b.AverageX));

                return recogList;
            }

            public Symbol Recognize(RecogZoneContext context, PlateStencil stencil, int position, Rectangle rect)
            {
                Verify.Argument.IsNotNull(context, nameof(context));
                Verify.Argument.IsNotNull(stencil, nameof(stencil));
                Verify.Argument.IsTrue(context.IsActive, nameof(context), "Specified recognition context is not active.");
                Verify.Argument.IsValidStencilPosition(stencil, position, nameof(position));
                Verify.Argument.IsValidMatrixRect(context.Frame, rect, nameof(rect));

                if (rect.Width < 2 && rect.Height < 2)
                    return Symbol.CreateUnrecognized(rect);

                var matrix = context.Frame.Clone(rect);
                var processor = GetMathModelProcessor(context, stencil, position);
                var preRecogSymbols = ProcessSmvModel(matrix, processor, context.PreRecogThresholds);

                if (preRecogSymbols.Count != 0)
                {
                    // Only the candidate with the smallest AverageX is used. Its class is mapped
                    // to a character, accepted only if the stencil allows it here, and given a
                    // fixed probability of 0.99 after any replacement.
                    var ch = processor.Mapping[preRecogSymbols[0].Class];

                    if (stencil.IsCorrectSymbol(ch, position))
                    {
                        var alphabetGroup = stencil.GetAlphabetGroup(position);
                        
                        if (alphabetGroup.SymbolReplacementTable != null)
                            ch = alphabetGroup.SymbolReplacementTable.Replace(ch);

                        return new Symbol(ch, rect, 0.99);
                    }
                }
                return Symbol.CreateUnrecognized(rect);
            }

            /// <summary>
            /// Uses the processor registered for the position's recognizer id, falling back to the
            /// generic processor.
            /// </summary>
            private static MathModelProcessorWithMapping GetMathModelProcessor(RecogZoneContext context, PlateStencil stencil, int position)
            {
                var processorSet = context.MathModelProcessors;
                var recognizerId = stencil.GetRecognizerIdForPosition(position);
                var recognizersPool = processorSet.TryGetProcessor(recognizerId);

                if (recognizersPool is null)
                    recognizersPool = processorSet.Generic;

                return recognizersPool;
            }
        }

        /// <summary>
        /// IsThreadSafe decides whether RecognizeSymbols may call Recognize in parallel.
        /// </summary>
        private interface ISymbolRecognizer
        {
            bool IsThreadSafe { get; }

            Symbol Recognize(RecogZoneContext context, PlateStencil stencil, int position, Rectangle rect);
        }
    }

    #endregion RecoveryPlate

    #region SelectPlate

    /// <summary>
    /// Chooses final variants among SRVariant results, one per localization zone.
    /// </summary>
    public static class SelectPlate
    {
        /// <summary>
        /// Groups variants by LocalizationZoneNum, picks one per group with Process and drops
        /// groups with no pick. The list is built immediately, not lazily.
        /// </summary>
        public static IEnumerable<SRVariant> ProcessAllLocalizationZone(IEnumerable<SRVariant> variants, int recognMaxUnRecognCharCnt)
        {
            return variants.GroupBy(variant => variant.LocalizationZoneNum)
                .Select(variant => Process(variant, recognMaxUnRecognCharCnt))
                .Where(v => v != null).ToList();
        }

        /// <summary>
        /// Skips null variants, variants without symbols, and those whose unrecognized count
        /// reaches recognMaxUnRecognCharCnt, so a limit of 2 admits at most 1. Among the rest, the
        /// most recognized symbols wins, with ties going to the estimate IsBetterThan prefers. A
        /// variant with no recognized symbols wins only if its estimate beats VariantEstimate.Min.
        /// </summary>
        public static SRVariant Process(IEnumerable<SRVariant> variants, int recognMaxUnRecognCharCnt)
        {
            Verify.Argument.IsNotNull(variants, nameof(variants));

            SRVariant bestVariant = null;
            var bestMatchCntSymbol = 0;
            var bestEquality = VariantEstimate.Min;

            foreach (var i in variants)
            {
                if (i?.Symbols == null)
                    continue;

                var unRecognCharCount = i.Symbols.Count(symbol => symbol.IsUnrecognized);

                if (unRecognCharCount >= recognMaxUnRecognCharCnt)
                    continue;

                var matchCharCount = i.Symbols.Count(symbol => symbol.IsRecognized);

                if (matchCharCount > bestMatchCntSymbol)
                {
                    bestMatchCntSymbol = matchCharCount;
                    bestEquality = i.Estimate;
                    bestVariant = i;
                }

                if (matchCharCount == bestMatchCntSymbol && i.Estimate.IsBetterThan(bestEquality))
                {
                    bestMatchCntSymbol = matchCharCount;
                    bestEquality = i.Estimate;
                    bestVariant = i;
                }
            }

            if (bestVariant?.Symbols == null)
                return null; // No suitable variants

            return bestVariant;
        }
    }

    #endregion SelectPlate
}
