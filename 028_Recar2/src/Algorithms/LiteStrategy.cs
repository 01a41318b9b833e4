/*
 * Produces plate-recognition variants for one frame, like the base strategy, but finds plates with
 * the localization phase and then merges overlapping and vertically adjacent rectangles into
 * zones. The recognition method flags choose one path. Standard alone recognizes the merged zones
 * directly. With LPRNet, corner detection refines the zones, and then LPRNet, optionally an
 * inverted-colour LPRNet pass, and standard recognition on the corner bounds run in parallel.
 * Their outputs are combined by SharedResources.MergeVariants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor;
using Dalledor.Diagnostics.Logs;
using static Dalledor.Diagnostics.Logs.Tracing;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.IPL.Primitives;
using Dalledor.Primitives;

using Recar2.Algorithms.Preprocessing;

namespace Recar2.Algorithms;

internal sealed class LiteStrategy : IProcessingStrategy
{
  private static readonly ILog Log = LogManager.GetCurrentClassLog();
  /// <summary>
  /// One allocator per strategy, shared by both LPRNet passes when they run concurrently.
  /// </summary>
  private readonly IImageDataAllocator _allocator;

  public LiteStrategy(SharedResources resources)
  {
    Verify.Argument.IsNotNull(resources, nameof(resources));
    Resources = resources;
    _allocator = new ImageDataAllocator();
  }

  public SharedResources Resources { get; }

  public SRVariant[] CalculateVariants(ProcessingContext context, MatrixPack matrixPack, BinaryMatrix mask)
  {
    // Only the rectangle of each localization result is kept; everything else it carries is
    // dropped here.
    Rectangle[] plates = System.Array.ConvertAll(Resources.LocalizationPhase.Process(matrixPack.Matrix, mask), z => z.Rect);
    // The cancellation check happens before the merge step, so a cancelled request skips merging.
    if (plates.Length == 0 || context.CancellationToken.IsCancellationRequested)
      return Preallocated<SRVariant>.EmptyArray;

    // Intersecting rectangles are merged first, and the result is then merged vertically, with the
    // numeric arguments passed as given.
    var plateZones = MergeZones.MultipleMergeVerticalZones(MergeZones.MultipleMergeIntersectZones(plates, 0.6, 2),
      30, 0.7, 2);

    // Merging can still leave nothing, so the empty and cancelled checks are repeated on the
    // merged list.
    if (plateZones.Count == 0 || context.CancellationToken.IsCancellationRequested)
      return Preallocated<SRVariant>.EmptyArray;

    // The merged zones, not the raw localization rectangles, are recorded, keyed by matrix size
    // such as Zones640x480.
    context.IntermediateData?.Add($"Zones{matrixPack.Matrix.Width}x{matrixPack.Matrix.Height}", plateZones);

    Log.Trace()?.Write($"{context.Requester}: plate zones: {plateZones.Count}.");

    var recognitionMethod = Resources.CompositeParametersProvider.Parameters.RecognitionMethod;
    var invertingColorsOnLPRNet = Resources.CompositeParametersProvider.Parameters.IsInvertingColorsOnLPRNet;
    var quadWarpType = Resources.CompositeParametersProvider.Parameters.QuadWarpType;
    var confidenceCalcType = Resources.CompositeParametersProvider.Parameters.ConfidenceCalcType;

    SRVariant[] recogVariants = null;
    SRVariant[] lprVariants = null;
    SRVariant[] lprWhiteOnBlackVariants = null;

    // Standard without LPRNet returns straight away with the merged zones and never reaches corner
    // detection.
    if (recognitionMethod.HasFlag(RecognitionMethod.Standard) &&
        !recognitionMethod.HasFlag(RecognitionMethod.LPRNet))
      return Resources.RecognitionPhase.Recognize(context, matrixPack, plateZones);

    Func<SRVariant[]> getRecogVariants = null;
    Func<SRVariant[]> getLprVariants = null;
    Func<SRVariant[]> getLprWhiteOnBlackVariants = null;

    if (recognitionMethod.HasFlag(RecognitionMethod.LPRNet))
    {
      Matrix transformedMatrix = Resources.ROITransormAlg.TransformMatrix(matrixPack.Matrix, mask);

      // Every merged zone becomes a corner-detection bound with confidence 1.
      IReadOnlyList<PlateCornersDetectionResult> cornerResult = Resources.CornersDetectionPhase.Process(transformedMatrix, new OpenVinoProcessMetaData(PlateStencilType.Undefined, plateZones.Select(x=> new BoundDetection(x, 1))));

      // A non-null empty corner list or cancellation stops here; a null list is passed on to the
      // delegates.
      if ((cornerResult != null && cornerResult.Count == 0) || context.CancellationToken.IsCancellationRequested)
        return Preallocated<SRVariant>.EmptyArray;

      // The work is only wrapped in delegates here and runs later inside Parallel.Invoke.
      getLprVariants =
        () => SharedResources.ProcessLpr(Resources.LprNetPhase, context, matrixPack, cornerResult,
          _allocator, Log, quadWarpType, confidenceCalcType, whiteOnBlack: false);

      if (invertingColorsOnLPRNet)
      {
        getLprWhiteOnBlackVariants =
          () => SharedResources.ProcessLpr(Resources.LprNetPhase, context, matrixPack,
            cornerResult, _allocator, Log, quadWarpType, confidenceCalcType, true);
      }

      // When both flags are set, standard recognition receives the corner bounds rather than the
      // merged zones.
      if (recognitionMethod.HasFlag(RecognitionMethod.Standard))
        getRecogVariants = () => Resources.RecognitionPhase.Recognize(context, matrixPack,
          cornerResult?.Select(res => res.Bounds).ToArray());
    }

    // Unassigned delegates leave their locals null. A cancelled token can make Parallel.Invoke
    // throw OperationCanceledException rather than return.
    System.Threading.Tasks.Parallel.Invoke(new System.Threading.Tasks.ParallelOptions
      {
        CancellationToken = context.CancellationToken
      }, () => recogVariants = getRecogVariants?.Invoke(), () => lprVariants = getLprVariants?.Invoke(),
      () => lprWhiteOnBlackVariants = getLprWhiteOnBlackVariants?.Invoke());

    // The combined LPRNet array lists normal results before inverted ones; if there are no normal
    // results, the inverted array, which may be null, is used alone.
    SRVariant[] lprVariantsMerge = lprVariants != null
      ? lprVariants.Concat(lprWhiteOnBlackVariants ?? System.Array.Empty<SRVariant>()).ToArray()
      : lprWhiteOnBlackVariants;

    return SharedResources.MergeVariants(context, recogVariants, lprVariantsMerge, Log);
  }
}
