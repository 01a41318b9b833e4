/*
 * Contract for a transform that yields a 3x3 matrix computed from a bounds transform context.
 */
namespace Dalledor.IPL;

public interface IAffineImageTransform
{
    Matrix3x3 GetMatrix(BoundsTransformContext context);
}
