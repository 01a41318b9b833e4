/*
 * Initializes a point array for a map, given the transformed image bounds.
 */
using Dalledor.Primitives;

namespace Dalledor.IPL;

public interface ITransformedImageMapInitializer
{
    void Initialize(PointF[] data, TransformedImageBounds bounds);
}
