/*
 * Converts points between original and transformed coordinates, in both directions.
 */
using Dalledor.Primitives;

namespace Dalledor.IPL;

public interface ICoordTransformer
{
    public PointF OriginalToTransformed(PointF point);

    public PointF TransformedToOriginal(PointF point);
}
