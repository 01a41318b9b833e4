/*
 * Recognizes one symbol in a frame region by binarizing it at successive thresholds, labelling the
 * connected shapes and classifying them with a math model. The classifier comes from the context's
 * set by the recognizer id of the stencil position, falling back to the generic one. The leftmost
 * result is accepted only when the stencil allows it at that position, after optional replacement
 * through the alphabet group's table.
 */
using System;
using System.Collections.Generic;
using Dalledor.IPL.Algorithms;
using Dalledor.Imaging;
using MV = Dalledor.Verify;

namespace Recar2.Algorithms
{
    internal sealed class MathModelSymbolRecognizer : ISymbolRecognizer
    {
        private readonly BWLabelAlg _bwLabelAlg;

        /// <summary>
        /// Reports false; _bwLabelAlg is held by the instance and used by every call.
        /// </summary>
        public bool IsThreadSafe => false;

        public bool ResultCanBeRefined => false;

        public MathModelSymbolRecognizer(BWLabelAlg bwLabelAlg)
        {
            MV.Argument.IsNotNull(bwLabelAlg, nameof(bwLabelAlg));

            _bwLabelAlg = bwLabelAlg;
        }
        
        public Symbol Recognize(RecogZoneContext context, StencilSymbolLayout stencil, int position,
            Dalledor.Primitives.Rectangle bounds)
        {
            MV.Argument.IsNotNull(context, nameof(context));
            MV.Argument.IsNotNull(stencil, nameof(stencil));
            MV.Argument.IsTrue(context.IsActive, nameof(context), "Specified recognition context is not active.");
            MV.Argument.IsValidStencilPosition(stencil, position, nameof(position));
            MV.Argument.IsValidMatrixRect(context.Frame, bounds, nameof(bounds));

            int? order = stencil.GetOrder(position);

            // Only regions under 2 pixels in both width and height are rejected; a 1-pixel-wide
            // tall region still goes on.
            if (bounds.Width < 2 && bounds.Height < 2)
            {
                return Symbol.CreateUnrecognized(order, bounds);
            }
            
            // The rest of the work runs on this matrix of the bounds region.
            Matrix matrix = context.Frame.Clone(bounds);

            MathModelClassifier<string> mathModelProcessor = GetMathModelProcessor(context, stencil, position);

            IReadOnlyList<PreRecogSymbol> preRecogSymbols =
                ProcessSmvModel(matrix, mathModelProcessor, context.PreRecogThresholds, context.Parameters.SymbolProperties);
            if (preRecogSymbols.Count == 0)
            {
                return Symbol.CreateUnrecognized(order, bounds);
            }

            // Results are sorted by AverageX, so the first is the leftmost shape.
            PreRecogSymbol preRecogSymbol = preRecogSymbols[0];
            string recoSymbol = preRecogSymbol.Class;

            if (stencil.IsCorrectSymbol(recoSymbol, position))
            {
                AlphabetGroup alphabetGroup = stencil.GetAlphabetGroup(position);
                if (alphabetGroup.SymbolReplacementTable != null)
                {
                    recoSymbol = alphabetGroup.SymbolReplacementTable.Replace(recoSymbol);
                }

                // Confidence is a fixed 0.99 for any accepted symbol.
                return new Symbol(
                    recoSymbol,
                    order,
                    bounds,
                    0.99,
                    Symbol.RecogSource.Model
                    );
            }

            return Symbol.CreateUnrecognized(order, bounds);
        }

        private static MathModelClassifier<string> GetMathModelProcessor(RecogZoneContext context,
            StencilSymbolLayout layout, int position)
        {
            // Get a math model processor:
            MathModelClassifiersSet classifiers = context.MathModelClassifiers;
            string recognizerId = layout.GetRecognizerIdForPosition(position);
            MathModelClassifier<string> classifier = classifiers.TryGetClassifier(recognizerId);
            if (classifier == null)
            {
                // Falls back to the generic classifier when the position's recognizer id has none.
                classifier = classifiers.Generic;
            }
            return classifier;
        }

        private IReadOnlyList<PreRecogSymbol> ProcessSmvModel(Matrix matrix,
            MathModelClassifier<string> classifier, byte[] thresholds, SymbolProperties symbolProperties)
        {
            // Find image boundary:
            Analyzing.MinMax(matrix, out byte minBound, out byte maxBound);

            // Thresholds are tried in the given order: those above the brightest pixel are
            // skipped, and the first one below the darkest pixel ends the search, which skips no
            // usable threshold only if the list is in decreasing order as the loop comment
            // expects. The first threshold yielding any symbols also ends the search.
            var symbols = new List<PreRecogSymbol>();

            // If recognized char count is not valid, decrease normalize threshold value and repeat algorithm:
            foreach (byte threshold in thresholds)
            {
                // Check threshold overflow:
                if (threshold > maxBound)
                {
                    continue;
                }
                // Check threshold underflow:
                if (threshold < minBound)
                {
                    break;
                }

                IReadOnlyList<PreRecogSymbol> symbols2 =
                    RecogUtility.GetSymbols(_bwLabelAlg, matrix, threshold, classifier, symbolProperties,
                        Array.Empty<string>());

                symbols.AddRange(symbols2);

                // If success, break:
                if (symbols.Count != 0)
                {
                    break;
                }
            }

            // Sort list by X:
            symbols.Sort((a, b) => a.AverageX.CompareTo(b.AverageX));

            return symbols;
        }
    
    }
}
