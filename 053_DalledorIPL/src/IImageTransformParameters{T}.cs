/*
 * Typed parameters that build a transform of type T, which is covariant because it is only
 * returned.
 */
namespace Dalledor.IPL;

public interface IImageTransformParameters<out T> : IImageTransformParameters
{
    T GetTransform();
}
