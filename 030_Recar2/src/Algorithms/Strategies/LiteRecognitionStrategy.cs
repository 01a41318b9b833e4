/*
 * Runs stencil-based plate recognition over candidate localization zones for every plate model.
 * For each model and zone, it borrows the model's cached context while holding a lock on the
 * context cache, prepares the zone and removes straight lines. It then processes black-on-white
 * stencils on the zone as copied, and white-on-black stencils after inverting it. Each polarity
 * finds candidate symbol rectangles, matches them to stencil layouts and recovers plates. Each
 * recovered plate becomes a variant weighted by its stencil's weight. Depending on the parameters,
 * the search stops at the first zone or the first model that yields variants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Recar2.Algorithms.Preprocessing;
using Recar2.Models;
using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Primitives;

namespace Recar2.Algorithms.Strategies
{
    internal sealed class LiteRecognitionStrategy : RecognitionStrategyBase, IRecognitionStrategy
    {
        private static readonly ILog Log = LogManager.GetCurrentClassLog();

        [NotNull] private SharedResources Resources { get; }

        [NotNull] private LiteRecoveryPlate RecoveryPlate { get; }

        public LiteRecognitionStrategy(SharedResources resources)
        {
            Verify.Argument.IsNotNull(resources, nameof(resources));

            Resources = resources;
            RecoveryPlate = new LiteRecoveryPlate(resources.LabelAlg);
        }

        public IReadOnlyList<SRVariant> Recognize(ProcessingContext processingContext,
            RecogStencilAlgParameters parameters, MatrixPack matrixPack,
            IReadOnlyCollection<Rectangle> localizationZoneRects)
        {
            // No zones means no work, and an empty shared array is returned instead of null.
            if (localizationZoneRects.Count == 0)
                return Preallocated<SRVariant>.EmptyArray;
            
            List<SRVariant> variants = null;

            bool anyModel = false;
            foreach (var model in Resources.ModelProvider.PlateModels)
            {
                if (model == null)
                    continue;
                
                anyModel = true;

                // Select is deferred, so each model enumerates it again and gets fresh
                // LocalizationZone objects indexed 0, 1, 2 in input order. Symbol coordinates
                // stored on a zone while processing one model are therefore not seen by the next
                // model.
                var zones = localizationZoneRects.Select((bounds, index) => new LocalizationZone(bounds, index));
                foreach (var zone in zones)
                {
                    // ToArray drains the iterator at once, so the lock taken inside ProcessZone is
                    // released, and the context is cleared, before the next zone starts.
                    var localVariants = ProcessZone(parameters, matrixPack, zone, model,
                        processingContext).ToArray();

                    if (localVariants.Length == 0)
                        continue;
                    
                    (variants ??= new()).AddRange(localVariants);
                    
                    // Если мы среди зон задетекченых на LocalizationPreList ищем только первую лучшую,
                    // то выходим из этого цикла. А если ищем среди всех то нет.
                    if (parameters.ZoneSearchMethod == ZoneSearchMethod.FirstGood)
                        break;
                }

                // Если указано "выходить при любом результате", то возвращаемся сразу.
                if(parameters.FirstGoodModelOut && variants is {Count: >0})
                    break;
            }

            // anyModel is false only when no models were provided or every provided model was
            // null.
            if (!anyModel)
            {
                Log.Warn("No symbol models found.");
            }

            return (IReadOnlyList<SRVariant>) variants ?? Preallocated<SRVariant>.EmptyArray;
        }


        IEnumerable<SRVariant> ProcessZone(
            RecogStencilAlgParameters parameters,
            MatrixPack matrixPack,
            LocalizationZone zone,
            Model model,
            ProcessingContext processingContext
        )
        {
            // A model without stencils yields nothing, and no lock is taken.
            if (model.Stencils.Count == 0)
                yield break;
            
            var contexts = Resources.Contexts;
            // All contexts share one zone matrix, so the lock keeps zone preparation and
            // processing from overlapping between threads that use the same resources.
            lock (contexts)
            {
                var context = contexts.GetContextFor(model);

                // The same weights dictionary selects the stencils here and scores the variants
                // below.
                var stencilWeights = Resources.StencilWeightsProvider.Weights;
                context.FetchStencils(stencilWeights);
                // Stencils are fetched before Prepare. A model whose stencils all have
                // non-positive weight returns before the context is activated and needs no Clear.
                if (!context.HasStencils)
                    yield break;
                
                // A zero width in the processing context means it was not set, and the parameter
                // width is used instead.
                context.Prepare(parameters, matrixPack, zone,
                    processingContext.MinPlateSize.Width == 0
                        ? parameters.MinPlateWidth
                        : processingContext.MinPlateSize.Width,
                    processingContext.MaxPlateSize.Width == 0
                        ? parameters.MaxPlateWidth
                        : processingContext.MaxPlateSize.Width,
                    processingContext.Requester);
                
                try
                {
                    // Проверил использование RemoveStraightLines, влияет только на время.
                    Resources.PreProcessAlg.RemoveStraightLines(context.ZoneMatrix, context.MaxZoneBrightness);
                    var recoveredPlates = ProcessZoneAllPolarities(context);
                    foreach (var recoveredPlate in recoveredPlates)
                    {
                        // The weight is clamped into 0..1, so a stored 1.3 scores as 1 and -0.2 as
                        // 0. A missing entry counts as 1.
                        var weight = stencilWeights?.TryGetValue(recoveredPlate.Stencil, out var value) == true
                            ? value
                            : 1D;
                        if (weight < 0)
                            weight = 0;
                        else if (weight > 1)
                            weight = 1;

                        var plateStencil = new PlateStencil(recoveredPlate.Stencil, recoveredPlate.Layout.Symbols, weight);
                        var estimate = new VariantEstimate(recoveredPlate.Confidence, weight);
                        yield return new SRVariant(plateStencil,
                            context.LocZoneIndex,
                            context.LocZone.Bounds,
                            recoveredPlate.Symbols,
                            estimate, RecognitionSource.RecogStencilAlg);
                    }
                }
                finally
                {
                    // The finally block runs when the enumeration ends or is abandoned, so the
                    // context never keeps the previous zone's state.
                    context.Clear();
                }
            }
        }

        IReadOnlyList<RecoveredPlate> ProcessZoneAllPolarities(RecogZoneContext context)
        {
            // Black-on-white must come first, because InvertZoneMatrix changes the shared matrix
            // in place and the second branch works on the inverted image.
            IReadOnlyList<RecoveredPlate> blackOnWhiteResult = null;
            if (context.HasStencilsOfPolarity(StencilPolarity.BlackOnWhite))
            {
                // Coordinates already stored on the zone for this polarity are reused. Otherwise
                // they are searched and stored, separately for the plain image and the inverted
                // image.
                if (context.LocZoneEx.IsRecognized)
                {
                    context.PreRecogSymbolCoords = context.LocZoneEx.CoordSymbols;
                }
                else
                {
                    SearchCoordSymbols(context);
                    context.LocZoneEx.SetCoordSymbols(context.PreRecogSymbolCoords);
                }

                blackOnWhiteResult = ProcessZonePolarity(context, StencilPolarity.BlackOnWhite);
            }

            IReadOnlyList<RecoveredPlate> whiteOnBlackResult = null;
            if (context.HasStencilsOfPolarity(StencilPolarity.WhiteOnBlack))
            {
                context.InvertZoneMatrix();

                if (!context.LocZoneEx.IsInvertRecognized)
                {
                    SearchCoordSymbols(context);
                    context.LocZoneEx.SetInvertCoordSymbols(context.PreRecogSymbolCoords);
                }
                else
                {
                    context.PreRecogSymbolCoords = context.LocZoneEx.InvertCoordSymbols;
                }

                whiteOnBlackResult = ProcessZonePolarity(context, StencilPolarity.WhiteOnBlack);
            }

            // Either result is null when its polarity has no stencils, and both go to
            // ListUtility.Merge.
            return ListUtility.Merge(blackOnWhiteResult, whiteOnBlackResult);
        }

        RecoveredPlate[] ProcessZonePolarity(RecogZoneContext context, StencilPolarity stencilPolarity)
        {
            var stencils = context.GetStencils(stencilPolarity);

            // Fewer than MinPreRecogSymbols (3) candidate rectangles are treated as no plate for
            // this polarity.
            if (stencils == null || stencils.Count == 0 ||
                context.PreRecogSymbolCoords == null || context.PreRecogSymbolCoords.Length < MinPreRecogSymbols)
            {
                return Preallocated<RecoveredPlate>.EmptyArray;
            }

            var coords = context.PreRecogSymbolCoords;
            var parameters = context.Parameters;
            // Each stencil layout is fitted to the candidate rectangles. Only layouts with at
            // least one statement are returned.
            var symbolStatements = SymbolStatement.Process(coords,
                stencils,
                parameters.SegmKDX,
                parameters.SegmKDY,
                context.MinPlateWidth,
                context.MaxPlateWidth);

            if (symbolStatements.Count == 0)
                return Preallocated<RecoveredPlate>.EmptyArray;

            return RecoveryPlate.Process(context, symbolStatements).ToArray();
        }

        private void SearchCoordSymbols(RecogZoneContext context)
        {
            var noiseClassifier = Resources.NoiseClassifier;
            // The scale uses the brightness range as it stands after any inversion, so the
            // white-on-black search uses the swapped limits.
            var brightScale = new BrightnessScale(
                context.MinZoneBrightness,
                context.MaxZoneBrightness,
                context.Parameters.RecognitionBrightStep);
            var preCoords = Resources.PreRecogAlg.ProcessLocSymbols(context.ZoneMatrix, noiseClassifier,
                brightScale,
                context.Parameters.SymbolProperties);
            
            var offsetX = context.LocZone.Bounds.X;
            var offsetY = context.LocZone.Bounds.Y;
            // Candidates come back as edges relative to the zone matrix and are shifted by the
            // zone origin into frame coordinates. A candidate with Left 10, Top 5, Right 30,
            // Bottom 45 in a zone at (100, 50) becomes Rectangle(110, 55, 20, 40).
            context.PreRecogSymbolCoords = Array.ConvertAll(preCoords, prs => new Rectangle(
                offsetX + prs.Left,
                offsetY + prs.Top,
                prs.Right - prs.Left,
                prs.Bottom - prs.Top));
        }
    }
}
