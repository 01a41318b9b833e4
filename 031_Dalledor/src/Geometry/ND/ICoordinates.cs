/*
 * Read-only contracts for N-dimensional points and vectors: indexed coordinates, column form, a
 * point's radius vector and a vector's length.
 */
using Dalledor.Algebra.Matrix;

namespace Dalledor.Geometry.ND
{
    public interface IPointND : IGeometryObject
    {
        double this[int index] { get; }
        Column ToColumn { get; }
        IVectorND RadiusVector { get; }
    }

    public interface IVectorND : IGeometryObject
    {
        double this[int idx] { get; }
        Column CoordinateArray { get; }
        double Magnitude { get; }
    }
}
