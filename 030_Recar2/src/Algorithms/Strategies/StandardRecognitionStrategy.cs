/*
 * Runs stencil-based plate recognition over localization zones. For each non-null plate model,
 * each zone is handled under a lock on the shared contexts cache: the context is prepared,
 * straight lines are removed, symbols are pre-recognized for black-on-white stencils and then,
 * after inverting the zone matrix, for white-on-black ones, and the candidate assignments go to
 * StandardRecoveryPlate. Each recovered plate becomes an SRVariant weighted by its stencil weight
 * clamped to [0, 1]. Zone and model loops may stop early depending on parameters.
 */
using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Primitives;
using Dalledor.Verify;
using Recar2.Algorithms.Preprocessing;
using Recar2.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Recar2.Algorithms.Strategies
{
	sealed internal class StandardRecognitionStrategy : RecognitionStrategyBase, IRecognitionStrategy
	{
		private static readonly ILog     Log            = LogManager.GetCurrentClassLog();
		/// <summary>
		/// Fixed confidence given to every pre-recognized symbol; during recovery a pre-recognized
		/// char replaces a valid recognized one only when the recognized confidence is below this.
		/// </summary>
		private const           double   PrerecogConfidence = 0.96;
		
		public StandardRecognitionStrategy(SharedResources resources)
		{
			Argument.IsNotNull(resources, "resources");

			Resources = resources;
			RecoveryPlate = new(resources.LabelAlg);
		}

		[NotNull]
		private SharedResources Resources { get; }

		[NotNull]
		private StandardRecoveryPlate RecoveryPlate { get; }

		/// <summary>
		/// Empty zones return the shared empty array without reading models. A model counts towards
		/// hasPlateStencils even when it has no stencils.
		/// </summary>
		public IReadOnlyList<SRVariant> Recognize(ProcessingContext processingContext, RecogStencilAlgParameters parameters, MatrixPack matrixPack, IReadOnlyCollection<Rectangle> localizationZones)
		{
			if (localizationZones.Count == 0)
				return Preallocated<SRVariant>.EmptyArray;

			List<SRVariant> variants          = null;
			var             hasPlateStencils  = false;

			foreach (var model in Resources.ModelProvider.PlateModels)
			{
				if (model == null)
					continue;

				hasPlateStencils = true;

				// Each zone keeps its index in localizationZones.
				var zones = localizationZones
					.Select((bounds, index) => new LocalizationZone(bounds, index))
					.ToArray();

				foreach (var zone in zones)
				{
					var vars = ProcessZone(parameters, model, matrixPack, zone, processingContext).ToArray();

					if (vars.Length > 0)
					{
						if (variants == null)
							variants = new();

						variants.AddRange(vars);

						// With FirstGood, zone search for this model stops at the first zone that
						// produced variants.
						if (parameters.ZoneSearchMethod == ZoneSearchMethod.FirstGood)
							break;
					}
				}

				// Variants accumulate across models, so this stops after the first model at which
				// any variants exist.
				if (parameters.FirstGoodModelOut && variants?.Count > 0)
					break;
			}

			if (!hasPlateStencils)
				Log.Warn("No symbol models found.");

			return variants ?? (IReadOnlyList<SRVariant>)Preallocated<SRVariant>.EmptyArray;
		}

		/// <summary>
		/// A missing dictionary or stencil gives 1.0; otherwise the weight is clamped, e.g. 1.3 to
		/// 1 and -0.2 to 0.
		/// </summary>
		static double GetWeight(IReadOnlyDictionary<PlateStencilData, double> weights, PlateStencilData plateStencil)
		{
			if (weights == null || !weights.TryGetValue(plateStencil, out var weight))
				return 1.0;

			if (weight < 0)
				weight = 0;
			else if (weight > 1)
				weight = 1;

			return weight;
		}

		/// <summary>
		/// Iterator: the lock and the context stay held until enumeration ends, and Clear runs when
		/// it finishes or is disposed; Recognize enumerates it at once with ToArray.
		/// </summary>
		private IEnumerable<SRVariant> ProcessZone(RecogStencilAlgParameters parameters, Model model, MatrixPack matrix, LocalizationZone zone, ProcessingContext processingContext)
		{
			if (model.Stencils.Count == 0)
				yield break;

			var contextsCache = Resources.Contexts;
			lock (contextsCache)
			{
				var context = contextsCache.GetContextFor(model);

				var weights = Resources.StencilWeightsProvider.Weights;

				// Если за стенсилами обращаемся впервые, иначе - они уже инициализированы для выполнения параметров.
				context.FetchStencils(weights);

				if (context.HasStencils)
				{
					// Plate width limits from the processing context override the parameters
					// unless they are zero.
					context.Prepare(
						parameters,
						matrix,
						zone,
						processingContext.MinPlateSize.Width == 0 ? parameters.MinPlateWidth : processingContext.MinPlateSize.Width,
						processingContext.MaxPlateSize.Width == 0 ? parameters.MaxPlateWidth : processingContext.MaxPlateSize.Width,
						processingContext.Requester);

					try
					{
						// Lines are removed from the zone matrix in place before any symbol
						// search.
						Resources.PreProcessAlg.RemoveStraightLines(context.ZoneMatrix, context.MaxZoneBrightness);

						var plates = ProcessZoneAllPolarities(context);

						foreach (var plate in plates)
						{
							var weight           = GetWeight(weights, plate.Stencil);
							var plateStencil     = new PlateStencil(plate.Stencil, plate.Layout.Symbols, weight);
							var estimate         = new VariantEstimate(plate.Confidence, weight);

							yield return new(plateStencil, context.LocZoneIndex, context.LocZone.Bounds, plate.Symbols, estimate, RecognitionSource.RecogStencilAlg, null);
						}
					}
					finally
					{
						context.Clear();
					}
				}
			}
		}

		/// <summary>
		/// Pre-recognition runs on the matrix as it is now, so the inverted pass sees inverted
		/// data. Fewer than three pre-recognized symbols gives no plates.
		/// </summary>
		private IReadOnlyList<RecoveredPlate> ProcessZonePolarity(RecogZoneContext context, StencilPolarity stencilPolarity)
		{
			var stencils = context.GetStencils(stencilPolarity);
			if (stencils == null || stencils.Count == 0)
				return Preallocated<RecoveredPlate>.EmptyArray;

			FindAndPreRecogSymbols(context);

			if (context.PreRecogSymbols != null && context.PreRecogSymbols.Length >= 3)
			{
				var preRecogSymbols = context.PreRecogSymbolCoords;
				var parameters = context.Parameters;
				var symbStatements = SymbolStatement.Process(preRecogSymbols, stencils, parameters.SegmKDX, parameters.SegmKDY, context.MinPlateWidth, context.MaxPlateWidth);

				if (symbStatements.Count != 0)
					return RecoveryPlate.Process(context, symbStatements).ToArray();
			}

			return Preallocated<RecoveredPlate>.EmptyArray;
		}

		private void FindAndPreRecogSymbols(RecogZoneContext context)
		{
			var brightScale    = new BrightnessScale(context.MinZoneBrightness, context.MaxZoneBrightness, context.Parameters.RecognitionBrightStep);
			var preRecogSymbols = Resources.PreRecogAlg.Process(context.ZoneMatrix, context, brightScale, context.Parameters.SymbolProperties);
			// Below two symbols, empty arrays are stored so later passes see no candidates.
			if (preRecogSymbols.Length >= 2)
			{
				var offsetX = context.LocZone.Bounds.X;
				var offsetY = context.LocZone.Bounds.Y;

				// Zone-relative bounds are shifted by the zone origin into image coordinates;
				// order is left null.
				context.PreRecogSymbols = Array.ConvertAll(preRecogSymbols,
					prs => new Symbol(prs.Class, null, new(offsetX + prs.Left, offsetY + prs.Top, prs.Right - prs.Left, prs.Bottom - prs.Top), PrerecogConfidence, Symbol.RecogSource.Prerecog));

				context.PreRecogSymbolCoords = Array.ConvertAll(context.PreRecogSymbols, s => s.Bounds);
			}
			else
			{
				context.PreRecogSymbols = Preallocated<Symbol>.EmptyArray;
				context.PreRecogSymbolCoords = Preallocated<Rectangle>.EmptyArray;
			}
		}

		private IReadOnlyList<RecoveredPlate> ProcessZoneAllPolarities(RecogZoneContext context)
		{
			IReadOnlyList<RecoveredPlate> directPlates = null;
			IReadOnlyList<RecoveredPlate> invertedPlates = null;

			// The direct pass must run before InvertZoneMatrix, which changes the matrix that both
			// passes read.
			if (context.HasStencilsOfPolarity(StencilPolarity.BlackOnWhite))
				directPlates = ProcessZonePolarity(context, StencilPolarity.BlackOnWhite);

			if (context.HasStencilsOfPolarity(StencilPolarity.WhiteOnBlack))
			{
				context.InvertZoneMatrix();
				invertedPlates = ProcessZonePolarity(context, StencilPolarity.WhiteOnBlack);
			}

			return ListUtility.Merge(directPlates, invertedPlates);
		}
	}
}
