/*
 * Extends ITransform with BackTransform overloads for points and vectors.
 */
using Dalledor.Geometry.ND;

namespace Dalledor.Geometry.TransformCS {
    public interface ITransformInOneSpase : ITransform {
        IPointNd BackTransform(IPointNd point);

        IVectorNd BackTransform(IVectorNd point);
    }
}
