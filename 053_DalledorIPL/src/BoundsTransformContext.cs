/*
 * Carries the original input size and the current bounds that each value specification receives
 * when BoundsImageTransform computes its edge offsets.
 */
using Dalledor.Primitives;

namespace Dalledor.IPL;

public class BoundsTransformContext
{
    public BoundsTransformContext(Size originalInputSize, TransformedImageBounds currentBounds)
    {
        OriginalInputSize = originalInputSize;
        CurrentBounds = currentBounds;
    }


    public Size OriginalInputSize { get; }

    public TransformedImageBounds CurrentBounds { get; }
}
