/*
 * Finds plate candidates with the YOLO detection phase on the ROI-transformed frame, detects each
 * plate's corners, and then reads the plates with the standard recognizer, LPRNet, or both,
 * according to the configured recognition method. The chosen passes, including an optional
 * inverted-colour LPRNet pass, run together through Parallel.Invoke. SharedResources.MergeVariants
 * then folds the LPRNet readings into the standard ones.
 */
using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Verify;
using System;
using System.Linq;
using System.Threading.Tasks;
using Point=Dalledor.Primitives.Point;

using Recar2.Algorithms.Preprocessing;

namespace Recar2.Algorithms;

internal sealed class YoloLocalizationStrategy
	: IProcessingStrategy
{
	private static readonly ILog Log = LogManager.GetCurrentClassLog();
	private readonly IImageDataAllocator _allocator;

	public YoloLocalizationStrategy(SharedResources resources)
	{
		Argument.IsNotNull(resources, nameof(resources));
		Resources = resources;
		_allocator = new ImageDataAllocator();
	}

	public SharedResources Resources { get; }

	public SRVariant[]? CalculateVariants(
		ProcessingContext context, MatrixPack matrixPack, Dalledor.IPL.Primitives.BinaryMatrix mask)
	{
		var tMatrix = Resources.ROITransormAlg.TransformMatrix(matrixPack.Matrix, mask);

		var bounds = Resources.YoloDetectionPhase.Process(tMatrix);
		// An empty list or a cancelled token returns the empty array. A null list passes this
		// check, is traced as 0, and then returns null below.
		if (bounds is not null && bounds?.Count == 0 ||
			context.CancellationToken.IsCancellationRequested)
			return Preallocated<SRVariant>.EmptyArray;

		Tracing.Tracer?.Write($"{context.Requester}: plate detections: {bounds?.Count ?? 0}.");

		if (bounds is null)
			return null;

		var cornerResult =
			Resources.CornersDetectionPhase.Process(tMatrix,
				new OpenVinoProcessMetaData(PlateStencilType.Undefined, bounds
					.Select(d => new BoundDetection(d.Bounds, d.Confidence))));
		if (cornerResult != null && cornerResult.Count == 0 ||
			context.CancellationToken.IsCancellationRequested)
			return Preallocated<SRVariant>.EmptyArray;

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

		// Standard is never short-circuited here: with Standard alone, only the standard pass runs
		// inside Parallel.Invoke, on the corner bounds, which are null when the corner result is
		// null.
		if (method.HasFlag(RecognitionMethod.Standard))
			getRecogVariants =
				() => Resources.RecognitionPhase.Recognize(
					context, matrixPack, cornerResult?.Select(res => res.Bounds).ToArray());

		if (method.HasFlag(RecognitionMethod.LPRNet))
		{
			getLprVariants = () => SharedResources.ProcessLpr(Resources.LprNetPhase, context, matrixPack,
				cornerResult, _allocator, Log, quadWarpType, confCalcType);

			if (isInvertColorsOnLPRNet)
				getLprWhiteOnBlackVariants = () => SharedResources.ProcessLpr(Resources.LprNetPhase, context, matrixPack,
				cornerResult, _allocator, Log, quadWarpType, confCalcType, true);
		}


		// A cancelled token makes Parallel.Invoke throw OperationCanceledException instead of
		// returning.
		var parallelOpts = new ParallelOptions { CancellationToken = context.CancellationToken };
		Parallel.Invoke(
			parallelOpts, () => recogVariants = getRecogVariants?.Invoke(),
			                  () => lprVariants = getLprVariants?.Invoke(),
			                  () => lprWhiteOnBlackVariants = getLprWhiteOnBlackVariants?.Invoke());

		// If the normal LPRNet pass gave null, the inverted result, which may also be null, is
		// used alone.
		var variants = lprVariants is not null
			? [..lprVariants, ..lprWhiteOnBlackVariants ?? []]
			: lprWhiteOnBlackVariants;

		return SharedResources.MergeVariants(context, recogVariants, variants, Log);
	}
}
