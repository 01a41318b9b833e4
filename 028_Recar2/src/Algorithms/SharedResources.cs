/*
 * Holds the phases, parameters provider and convenient algorithm that the strategies share, along
 * with static helpers. The helpers read plates with LPRNet from corner detections, score them,
 * fold LPRNet readings into standard ones, and scale a frame for motion detection. The constructor
 * checks that every injected reference is non-null. The helpers are static and take everything
 * they need as arguments, so the strategies call them with their own allocator and log.
 */
using Array=System.Array;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Primitives;
using Dalledor.Verify;
using System;
using System.Collections.Generic;
using System.Linq;

using Recar2.Algorithms.Preprocessing;

namespace Recar2.Algorithms;

internal sealed class SharedResources
{
	public SharedResources(
		IPlateLocalizationPhase localizationPhase,
		IPlateRecognitionPhase recognitionPhase,
		IYoloPlateDetectionPhase yoloPlateDetectionPhase,
		IPlateCornersDetectionPhase cornersDetectionPhase,
		ILprNetPhase lprNetPhase,
		IMotionDetectionPhase motionDetectionPhase,
		IOpenVinoVehicleDetectionPhase openVinoVehicleDetectionPhase,
		IParametersProvider<CompositeAlgorithmParameters> compositeParametersProvider,
		ConvenientAlgorithm convenientAlgorithm)
	{
		Argument.IsNotNull(localizationPhase, nameof(localizationPhase));
		Argument.IsNotNull(recognitionPhase, nameof(recognitionPhase));
		Argument.IsNotNull(yoloPlateDetectionPhase, nameof(yoloPlateDetectionPhase));
		Argument.IsNotNull(cornersDetectionPhase, nameof(cornersDetectionPhase));
		Argument.IsNotNull(lprNetPhase, nameof(lprNetPhase));
		Argument.IsNotNull(motionDetectionPhase, nameof(motionDetectionPhase));
		Argument.IsNotNull(openVinoVehicleDetectionPhase, nameof(openVinoVehicleDetectionPhase));
		Argument.IsNotNull(compositeParametersProvider, nameof(compositeParametersProvider));
		Argument.IsNotNull(convenientAlgorithm, nameof(convenientAlgorithm));

		LocalizationPhase = localizationPhase;
		RecognitionPhase = recognitionPhase;
		YoloDetectionPhase = yoloPlateDetectionPhase;
		CornersDetectionPhase = cornersDetectionPhase;
		LprNetPhase = lprNetPhase;
		MotionDetectionPhase = motionDetectionPhase;
		OpenVinoVehicleDetectionPhase = openVinoVehicleDetectionPhase;
		CompositeParametersProvider = compositeParametersProvider;
		ConvenientAlgorithm = convenientAlgorithm;
		// ROITransormAlg is the only member built here instead of injected, so every strategy
		// sharing this instance uses one transform object.
		ROITransormAlg = new();
	}

	[NotNull]
	public IPlateLocalizationPhase LocalizationPhase { get; }

	[NotNull]
	public IPlateRecognitionPhase RecognitionPhase { get; }

	[NotNull]
	public IYoloPlateDetectionPhase YoloDetectionPhase { get; }

	[NotNull]
	public IPlateCornersDetectionPhase CornersDetectionPhase { get; }

	[NotNull]
	public ILprNetPhase LprNetPhase { get; }

	[NotNull]
	public IMotionDetectionPhase MotionDetectionPhase { get; }

	[NotNull]
	public IOpenVinoVehicleDetectionPhase OpenVinoVehicleDetectionPhase { get; }

	[NotNull]
	public IParametersProvider<CompositeAlgorithmParameters> CompositeParametersProvider { get; }

	[NotNull]
	public ConvenientAlgorithm ConvenientAlgorithm { get; }

	[NotNull]
	public ROITransormAlg ROITransormAlg { get; }

	/// <summary>
	/// Guesses the layout from the box aspect: below 3 (e.g. 200x100 = 2) is two lines, above 3 is
	/// OneLine, exactly 3 stays Undefined.
	/// </summary>
	private static PlateStencilType CheckPlateLines(PlateCornersDetectionResult plateCornersDetectionResult)
	{
		// Float division: a zero height with a positive width gives infinity and OneLine, while
		// 0/0 gives NaN, fails both tests and stays Undefined.
		var aspect = (float)plateCornersDetectionResult.Bounds.Width / plateCornersDetectionResult.Bounds.Height;

		if (aspect < 3)
			return PlateStencilType.TwoLines;
		
		if (aspect > 3)
			return PlateStencilType.OneLine;
		
		return PlateStencilType.Undefined;
	}

	/// <summary>
	/// Returns null for null or empty detections and an empty array when cancelled. Undefined layout
	/// reads nothing, since the switch handles only OneLine and TwoLines.
	/// </summary>
	public static SRVariant[]? ProcessLpr(
		ILprNetPhase lprNetPhase,
		ProcessingContext context,
		MatrixPack matrixPack,
		IReadOnlyList<PlateCornersDetectionResult>? detections,
		IImageDataAllocator allocator,
		ILog log,
		QuadWarpType quadWarpType,
		ConfidenceCalcType confidenceCalcType,
		bool whiteOnBlack = false)
	{
		var variants = new List<SRVariant>();

		if (detections is null || detections.Count == 0)
			return null;

		// Inverts a copy of the frame, so the other passes reading the same matrix at the same time
		// see it unchanged.
		var matrix = matrixPack.Matrix;
		if (whiteOnBlack)
		{
			matrix = matrix.Clone();
			var matrixData = matrix.Data;
			for (var index = 0; index < matrixData.Length; index++)
			{
				ref var b = ref matrixData[index];
				b = (byte)(255 - b);
			}
		}

		for (var i = 0; i < detections.Count; i++)
		{
			var plateCornersDetectionResult = detections[i];
			// Cancellation mid-loop discards any variants already read for earlier detections and
			// returns the empty array.
			if (context.CancellationToken.IsCancellationRequested)
				return Preallocated<SRVariant>.EmptyArray;

			var points = plateCornersDetectionResult.Points.ToArray();
			
			// Each iteration locks the frame, or its inverted clone, and creates fresh warp
			// targets; using releases them at the end of the iteration.
			using var im = matrix.LockData();
			using var imFixed = new Reference<ImageData>();
			using var imHalf = new Reference<ImageData>();
			// The TwoLines branch overwrites imFixed with its own 300x100 warp before reading it.
			if (quadWarpType == QuadWarpType.QuadWarp)
				QuadWarp.Transform(im, imFixed, (QuadF)new Quad(points), new QuadF(0, 0, 150, 50), allocator);
			else
				FastQuadWarp.RunTransform(im, imFixed, new(points), new Size(150, 50), allocator);

			var batch = new List<PlateRecognitionResult>();

			// A 300x100 box has an aspect of exactly 3, so it stays Undefined, neither case
			// matches, and batch stays empty.
			var stencilType = plateCornersDetectionResult.PlateStencilType;
			if (plateCornersDetectionResult.PlateStencilType is PlateStencilType.Undefined)
				stencilType = CheckPlateLines(plateCornersDetectionResult);
			
			switch (stencilType)
			{
				case PlateStencilType.OneLine:
				{
					// A one-line plate is warped straight to 150x50 and read once.
					if (quadWarpType == QuadWarpType.QuadWarp)
						QuadWarp.Transform(im, imHalf, new Quad(points), new Quad(0, 0, 150, 50), new ImageDataAllocator());
					else
						FastQuadWarp.RunTransform(im, imHalf, new(points), new Size(150, 50), new ImageDataAllocator());
					batch = lprNetPhase.Process(imHalf, stencilType).ToList();

					break;
				}
				case PlateStencilType.TwoLines:
				{
					// A two-line plate is first warped to 300x100. The regions given as
					// (0,0,300,50) and (0,49,300,50) are then each scaled to 150x50 and read
					// separately.
					if (quadWarpType == QuadWarpType.QuadWarp)
						QuadWarp.Transform(im, imFixed, new Quad(points), new Quad(0, 0, 300, 100), new ImageDataAllocator());
					else
						FastQuadWarp.RunTransform(im, imFixed, new(points), new Size(300, 100), new ImageDataAllocator());

					if (quadWarpType == QuadWarpType.QuadWarp)
						QuadWarp.Transform(imFixed.Value, imHalf, new Quad(0, 0, 300, 50), new Quad(0, 0, 150, 50), new ImageDataAllocator());
					else
						FastQuadWarp.RunTransform(imFixed.Value, imHalf, new Quad(0, 0, 300, 50), new Size(150, 50), new ImageDataAllocator());
					var first = lprNetPhase.Process(imHalf, stencilType).ToList();

					if (quadWarpType == QuadWarpType.QuadWarp)
						QuadWarp.Transform(imFixed.Value, imHalf, new Quad(0, 49, 300, 50), new Quad(0, 0, 150, 50), new ImageDataAllocator());
					else
						FastQuadWarp.RunTransform(imFixed.Value, imHalf, new Quad(0, 49, 300, 50), new Size(150, 50), new ImageDataAllocator());
					var second = lprNetPhase.Process(imHalf, stencilType).ToList();

					log.Debug("YoloLocalizationStrategy.ProcessLpr detected 2-lines plate.");
					batch = new();
					// Every top reading is paired with every bottom reading, so 2 and 3 results
					// give 6 combined candidates.
					foreach (var f in first)
					{
						foreach (var s in second)
						{
							log.Debug(
								$"{nameof(YoloLocalizationStrategy)}.{nameof(ProcessLpr)}: 1 - {f.PlateNumber}; 2 - {s.PlateNumber}.");
							batch.Add(PlateRecognitionResult.FromTwoLines(f, s));
						}
					}

					break;
				}
			}

			foreach (var res in batch)
			{
				if (res == PlateRecognitionResult.Undefined)
				{
					continue;
				}

				// Each symbol keeps only its Order; all other stencil fields are fixed values, so
				// the LPRNet reading fits the same PlateStencil shape.
				var symbs = res.Symbols.Select(x => new StencilSymbol(
					1, 1, x.Order, new AlphabetGroup(Array.Empty<string>(), string.Empty), false,
					new(0, 0, 0.1, 0.2))).ToList();
				// String concatenation turns a null ModelId into an empty string, so the stencil
				// id then still starts with "_".
				var plateStencil = new PlateStencil(new
					                                    PlateStencilData(
						                                    res.ModelId + "_" + res.Stencil,
						                                    res.ModelId ?? string.Empty, new(0, 0, 512, 112),
						                                    new List<StencilSymbolLayout>
						                                    {
							                                    new(StencilPolarity.BlackOnWhite,
							                                        new List<StencilLine>
							                                        {
								                                        new(0, symbs)
							                                        })
						                                    }));

				var detectionConfidence = GetConfidence(
					confidenceCalcType,
					res.Confidence, 
					plateCornersDetectionResult.Confidence,
					plateCornersDetectionResult.LocalizationZoneConfidence);
				
				// The detection index i becomes the localization zone number, so every candidate
				// from one detection shares it.
				var srVariant = new SRVariant(
					plateStencil,
					i,
					plateCornersDetectionResult.Bounds,
					res.Symbols,
					new(detectionConfidence, res.WeightModel),
					RecognitionSource.LPRNet,
					plateCornersDetectionResult.Points);
				variants.Add(srVariant);
			}
		}

		return variants.ToArray();
	}

	/// <summary>
	/// Example with plate 0.9, corners 0.8, zone 0.6: Multiplied 0.432, MultipliedAverage
	/// 0.63, Average about 0.767. Unknown types use the plate confidence alone.
	/// </summary>
	private static double GetConfidence(ConfidenceCalcType confidenceCalcType, double plateConfidence, float cornerDetectionConfidence,
		float localizationZoneConfidence) =>
		confidenceCalcType switch
		{
			ConfidenceCalcType.Multiplied => plateConfidence * cornerDetectionConfidence *
				localizationZoneConfidence,
			ConfidenceCalcType.MultipliedAverage => plateConfidence *
				(cornerDetectionConfidence + localizationZoneConfidence) / 2,
			ConfidenceCalcType.Average => (plateConfidence + cornerDetectionConfidence +
				localizationZoneConfidence) / 3,
			_ => plateConfidence
		};

	/// <summary>
	/// If either input is null, the other is returned unchanged. Otherwise each LPRNet variant is
	/// either appended, when its number matches no standard variant, or replaces the most confident
	/// matching standard variant, when its own confidence is strictly higher.
	/// </summary>
	public static SRVariant[]? MergeVariants(
		ProcessingContext context,
		SRVariant[]? recogVariants,
		SRVariant[]? lprVariants,
		ILog Log)
	{
		if (lprVariants == null)
			return recogVariants;

		if (recogVariants == null)
			return lprVariants;

		// Starting from a copy of the standard list keeps the indices from ComparePlates valid,
		// because appends only add entries past its end.
		var variants = new List<SRVariant>(recogVariants);

		foreach (var lprVariant in lprVariants)
		{
			// Matches are searched only in the original standard array and compared to its
			// original confidence. With a standard confidence of 0.5 followed by LPRNet readings
			// of 0.7 then 0.6 for the same number, both replace it and the slot ends at 0.6.
			var (bestVariant, bestVariantInx) = ComparePlates(recogVariants, lprVariant.ToNumber());

			if (bestVariant is null)
			{
				variants.Add(lprVariant);
				Log.Debug($"{context.Requester}: added new variant {lprVariant}.");
			}
			else
			{
				if (lprVariant.Estimate.Confidence > bestVariant.Estimate.Confidence)
				{
					// The merged variant keeps the standard stencil, zone number and points, and
					// takes the LPRNet zone, symbols, estimate and source.
					variants[bestVariantInx] = new(
						bestVariant.Stencil, bestVariant.LocalizationZoneNum, lprVariant.LocalizationZone,
						lprVariant.Symbols, lprVariant.Estimate, lprVariant.RecognitionSource, bestVariant.Points);
					Log.Debug(
						$"{context.Requester}: variant {bestVariant} replaced by {lprVariant}. ({lprVariant.Estimate.Confidence} > {bestVariant.Estimate.Confidence})");
				}
			}
		}

		return variants.ToArray();
	}

	/// <summary>
	/// Example: plate widths 0.1 and 0.2 average 0.15, and a 1000-pixel-wide frame gives
	/// 20/0.15/1000, about 0.133. Coeff is capped at 1, and a zero average gives infinity, which is
	/// then capped to 1.
	/// </summary>
	public static DetectionResult DetectVehicle(
		Matrix matrix, ConvenientAlgorithm convenientAlgorithm, IMotionDetectionPhase motionDetectionPhase)
	{
		double RealPlateSize1W = convenientAlgorithm.ParametersProvider.Parameters.RealPlateSize1.Position.Width;
		double RealPlateSize2W = convenientAlgorithm.ParametersProvider.Parameters.RealPlateSize2.Position.Width;

		var RealPlateSizeW = (RealPlateSize1W + RealPlateSize2W) / 2;

		var coeff = 20 / RealPlateSizeW / matrix.Width;
		if (coeff > 1)
			coeff = 1;
		
		// The clip converter built for this size and coefficient supplies both the converted byte
		// matrix and the mask passed to motion detection.
		var converter = convenientAlgorithm.GetClipConverter(matrix.Size, coeff);
		var tMatrix = (Matrix)converter.GetMatrix<byte>(matrix);
		return motionDetectionPhase.Process(tMatrix, converter.Mask);
	}
	
	/// <summary>
	/// Returns the most confident variant whose symbols read as the given number, plus its index,
	/// or (null, -1) when none match. On a tie the first match wins, because only a strictly
	/// greater confidence replaces it.
	/// </summary>
	internal static (SRVariant? variant, int index) ComparePlates(SRVariant[] variants, string plate)
	{
		SRVariant? variant = null;
		var index = -1;
		
		for (var i = 0; i < variants.Length; i++)
		{
			var stencil = variants[i];
			if (stencil.Symbols.ToNumber() == plate)
			{
				if (variant is null || stencil.Estimate.Confidence > variant.Estimate.Confidence)
				{
					variant = stencil;
					index = i;
				}
			}
		}

		return (variant, index);
	}
}
