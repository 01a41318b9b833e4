/*
 * Holds a two-coordinate vector tied to a 2D coordinate system, keeping its own copy of the
 * coordinates.
 */
using System;
using Dalledor.Algebra.Matrix;
using Dalledor.Geometry.ND;

namespace Dalledor.Geometry._2D
{
    /// <summary>
    /// A vector of a 2D coordinate system.
    /// </summary>
    [Serializable]
    public sealed class Vector2D : IVector2D
    {
        /// <summary>
        /// Starts as the zero vector, because a new column holds zeros.
        /// </summary>
        public Vector2D(ICoordinateSystem2D cs) : this(new Column(2), cs) { }

        public Vector2D(Column coords, ICoordinateSystem2D cs)
        {
            // Any other length throws, so X and Y always have an entry to read.
            if (coords.Rows != 2)
                throw new ArgumentException("Длинна вектора должна быть 2!");
            // Copies the column, so later changes to the caller's column leave this vector
            // unchanged.
            CoordinateArray = new Column(coords);
            CoordinateSystem = cs;
        }

        public double X => CoordinateArray[0];

        public double Y => CoordinateArray[1];

        /// <summary>
        /// Out-of-range indices throw IndexOutOfRangeException from the Column indexer.
        /// </summary>
        public double this[int idx] => CoordinateArray[idx];

        public Column CoordinateArray { get; }

        public double Magnitude => System.Math.Sqrt(VectorNd.SumComponentSqrs(this));

        public ICoordinateSystem2D CoordinateSystem { get; }

        CoordinateSystem.ICoordinateSystem IGeometryObject.CoordinateSystem => CoordinateSystem;
    }
}
