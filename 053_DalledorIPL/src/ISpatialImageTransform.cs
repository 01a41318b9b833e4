/*
 * Contract for spatial transforms, which prepare themselves against a spatial transform context.
 */
namespace Dalledor.IPL;

public interface ISpatialImageTransform
{
    void Prepare(SpatialTransformContext context);
}
