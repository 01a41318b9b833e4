/*
 * Finds plate candidates for a frame in four steps: localize zones, locate plates in a copy that
 * holds those zones, then read the plates with the standard recognizer, with LPRNet, or with both.
 * When LPRNet is enabled, corners are detected on the ROI-transformed frame. The standard pass,
 * the LPRNet pass and an optional inverted-colour LPRNet pass then run together through
 * Parallel.Invoke, each writing its own local. SharedResources.MergeVariants combines their
 * results. No zones, no plates, no corners or a cancelled token ends the call early with an empty
 * array.
 */
using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Primitives;
using Dalledor.Verify;
using System;
using System.Linq;
using System.Threading.Tasks;
using Dalledor.IPL.Primitives;

using Recar2.Algorithms.Preprocessing;

namespace Recar2.Algorithms;

internal sealed class PreLocalizationStrategy : IProcessingStrategy
{
	private static readonly ILog Log = LogManager.GetCurrentClassLog();
	private readonly IImageDataAllocator _allocator;
	/// <summary>
	/// One buffer per instance, overwritten by CopyTo on every call.
	/// </summary>
	private readonly Matrix _onlyZonesMatrix = new();

	public PreLocalizationStrategy(SharedResources resources)
	{
		Argument.IsNotNull(resources, nameof(resources));
		Resources = resources;
		_allocator = new ImageDataAllocator();
	}

	public SharedResources Resources { get; }

	public SRVariant[] CalculateVariants(ProcessingContext context, MatrixPack matrixPack, BinaryMatrix mask)
	{
		var zones = Array.ConvertAll(
			Resources.LocalizationPhase.Process(matrixPack.Matrix, mask), z => z.Rect);

		if (zones.Length == 0 || context.CancellationToken.IsCancellationRequested)
			return Preallocated<SRVariant>.EmptyArray;

		// The zone rectangles go to CopyTo, which fills the reused buffer that plate location
		// reads next.
		matrixPack.Matrix.CopyTo(_onlyZonesMatrix, zones);
		var zoneBounds = Resources.RecognitionPhase.LocatePlates(context, _onlyZonesMatrix, mask);
		if (zoneBounds.Length == 0 || context.CancellationToken.IsCancellationRequested)
			return Preallocated<SRVariant>.EmptyArray;

		context.IntermediateData?.Add(
			$"Zones{matrixPack.Matrix.Width}x{matrixPack.Matrix.Height}", zoneBounds);
		Tracing.Tracer?.Write(
			$"{context.Requester}: plate zones: {zoneBounds.Length}.");

		var method = Resources.CompositeParametersProvider.Parameters.RecognitionMethod;

		var isInvertColorsOnLPRNet = Resources.CompositeParametersProvider.Parameters.IsInvertingColorsOnLPRNet;
		var quadWarpType = Resources.CompositeParametersProvider.Parameters.QuadWarpType;
		var confCalcType = Resources.CompositeParametersProvider.Parameters.ConfidenceCalcType;

		SRVariant[]? recogVariants = null,
			lprVariants = null,
			lprWhiteOnBlackVariants = null;

		Func<SRVariant[]>? getRecogVariants = null,
			getLprVariants = null,
			getLprWhiteOnBlackVariants = null;

		// Standard alone short-circuits: zone bounds go straight to the standard recognizer, with
		// no corner detection. If neither flag is set, no delegate is assigned, all three results
		// stay null, and MergeVariants returns null.
		if (method.HasFlag(RecognitionMethod.Standard) &&
			!method.HasFlag(RecognitionMethod.LPRNet))
			return
				Resources.RecognitionPhase.Recognize(context, matrixPack, zoneBounds);
		
		if (method.HasFlag(RecognitionMethod.LPRNet))
		{
			var tMatrix = Resources.ROITransormAlg.TransformMatrix(matrixPack.Matrix, mask);
			var cornerResult =
				Resources.CornersDetectionPhase.Process(
					tMatrix,
					new(PlateStencilType.Undefined, zoneBounds.Select(x => new BoundDetection(x, 1))));

			// && binds before ||, so a null corner result passes through here, and ProcessLpr
			// later returns null for it.
			if (cornerResult != null && cornerResult.Count == 0 ||
				context.CancellationToken.IsCancellationRequested)
				return Preallocated<SRVariant>.EmptyArray;

			getLprVariants = () => SharedResources.ProcessLpr(Resources.LprNetPhase, context, matrixPack,
				cornerResult, _allocator, Log, quadWarpType, confCalcType);

			if (isInvertColorsOnLPRNet)
				getLprWhiteOnBlackVariants = () => SharedResources.ProcessLpr(Resources.LprNetPhase, context, matrixPack,
				cornerResult, _allocator, Log, quadWarpType, confCalcType, true);

			// With both flags set, standard recognition reads the corner bounds instead of the
			// zone bounds.
			if (method.HasFlag(RecognitionMethod.Standard))
				getRecogVariants =
					() => Resources.RecognitionPhase.Recognize(
						context, matrixPack, cornerResult?.Select(res => res.Bounds).ToArray());
		}

		// A cancelled token makes Parallel.Invoke throw OperationCanceledException instead of
		// returning.
		var parallelOpts = new ParallelOptions { CancellationToken = context.CancellationToken };
		Parallel.Invoke(
			parallelOpts, () => recogVariants = getRecogVariants?.Invoke(),
			                  () => lprVariants = getLprVariants?.Invoke(),
			                  () => lprWhiteOnBlackVariants = getLprWhiteOnBlackVariants?.Invoke());

		// Normal and inverted LPRNet results are concatenated. If the normal pass gave null, the
		// inverted result, which may also be null, is used alone.
		var variants = lprVariants is not null
			? [..lprVariants, ..lprWhiteOnBlackVariants ?? []]
			: lprWhiteOnBlackVariants;

		return SharedResources.MergeVariants(context, recogVariants, variants, Log);
	}
}
