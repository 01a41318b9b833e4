/*
 * Builds a transformed image map from the source size and bounds; the initializer is optional and
 * defaults to null.
 */
using Dalledor.Primitives;

namespace Dalledor.IPL;

public interface ITransformedImageMapFactory
{
    TransformedImageMap Create(Size sourceImageSize, TransformedImageBounds bounds, ITransformedImageMapInitializer initializer = default);
}
