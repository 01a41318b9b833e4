/*
 * Base contract for transform parameters, exposing nothing but the transform's name.
 */
namespace Dalledor.IPL;

public interface IImageTransformParameters
{
    string TransformName { get; }
}
