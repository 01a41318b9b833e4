/*
 * Shared coordinate transformer returning each point unchanged both ways; the composite's Create
 * returns it for null or empty lists.
 */
using Dalledor.Primitives;

namespace Dalledor.IPL;

internal sealed class IdentityCoordTransformer: ICoordTransformer
{
    public static ICoordTransformer Instance { get; } = new IdentityCoordTransformer();

    private IdentityCoordTransformer() {}

    public PointF OriginalToTransformed(PointF point) => point;

    public PointF TransformedToOriginal(PointF point) => point;
}
