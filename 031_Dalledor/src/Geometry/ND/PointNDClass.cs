/*
 * Represents a point in homogeneous form: ToColumn has Dimension + 1 entries, the Cartesian
 * coordinates followed by a 1. Constructors without a system take one from WorldSystemCoordinates,
 * either the default or one chosen by coordinate count. RadiusVector drops the trailing 1 and asks
 * the owning system to build the vector, so the result stays in that system. Two points are equal
 * only if they share the same coordinate-system instance and their Cartesian entries match.
 */
using System;
using Dalledor.Algebra.Matrix;
using IPointND = Dalledor.Geometry.ND.IPointNd;
using IVectorND = Dalledor.Geometry.ND.IVectorNd;
using Dalledor.Geometry.CoordinateSystem;

namespace Dalledor.Geometry.ND
{
    [Serializable]
    public class PointND : IPointND
    {
        public PointND()
            : this(WorldSystemCoordinates.GetDefaultCoordinateSystem())
        {
        }

        public PointND(ICoordinateSystem cs)
        {
            CoordinateSystem = cs;
            ToColumn = new Column(CoordinateSystem.Dimension + 1);

            // Only the trailing homogeneous entry is set here; the Cartesian entries are whatever
            // the new Column holds.
            ToColumn[CoordinateSystem.Dimension] = 1;
        }

        public PointND(double[] coords)
            : this(coords, WorldSystemCoordinates.GetCoordinateSystem(coords.Length))
        {
        }

        /// <summary>
        /// coords must hold exactly Dimension values, e.g. (2,5) in a 2D system becomes the column
        /// (2,5,1).
        /// </summary>
        public PointND(double[] coords, ICoordinateSystem cs)
        {
            if (cs.Dimension != coords.Length)
            {
                throw new ArgumentException("Размерность точки должна совпадать с размерностью координатной системы.");
            }

            CoordinateSystem = cs;
            ToColumn = (Column)new double[CoordinateSystem.Dimension + 1];

            for (int i = 0; i < CoordinateSystem.Dimension; i++)
            {
                ToColumn[i] = coords[i];
            }

            ToColumn[CoordinateSystem.Dimension] = 1;
        }

        public PointND(Column coords)
            : this(coords, WorldSystemCoordinates.GetCoordinateSystem(coords.Rows))
        {
        }

        /// <summary>
        /// The Column is converted to an array, so it too must have Dimension rows, without the
        /// homogeneous 1.
        /// </summary>
        public PointND(Column coords, ICoordinateSystem cs)
            : this((double[])coords, cs)
        {
        }

        /// <summary>
        /// Valid indices run from 0 to Dimension, so index Dimension reaches the homogeneous 1 and
        /// the setter can overwrite it.
        /// </summary>
        public double this[int i]
        {
            get
            {
                if (i < 0 || i >= ToColumn.Rows)
                {
                    throw new ArgumentException("Координаты в текущей размерности не существует.");
                }

                return ToColumn[i];
            }
            set
            {
                if (i < 0 || i >= ToColumn.Rows)
                {
                    throw new ArgumentException("Координаты в текущей размерности не существует.");
                }

                ToColumn[i] = value;
            }
        }

        public int Dimension
        {
            get { return CoordinateSystem.Dimension; }
        }

        public Column ToColumn { get; }

        public IVectorND RadiusVector
        {
            get
            {
                var coords = new double[CoordinateSystem.Dimension];
                for (int i = 0; i < CoordinateSystem.Dimension; i++)
                {
                    coords[i] = ToColumn[i];
                }

                return CoordinateSystem.CreateVector(coords);
            }
        }

        public ICoordinateSystem CoordinateSystem { get; }

        public override string ToString()
        {
            var retStr = string.Format("(");

            for (int i = 0; i < Dimension; i++)
            {
                retStr += this[i] + ";";
            }

            // Drops the trailing separator: (1,2) builds "(1;2;" and becomes "(1;2)"; with no
            // coordinates there is no ';' and the result is "()".
            if (retStr.LastIndexOf(';') > 0)
            {
                retStr = retStr.Remove(retStr.Length - 1, 1);
            }

            retStr += ")";
            return retStr;
        }

        public bool Equals(IPointND point)
        {
            if (point.CoordinateSystem != CoordinateSystem)
            {
                return false;
            }

            // Stops before the last row, so the homogeneous entry is not compared; coordinates are
            // compared exactly.
            for (var i = 0; i < ToColumn.Rows - 1; i++)
            {
                if (ToColumn[i] != point[i])
                {
                    return false;
                }
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            return obj is IPointND && Equals(obj as IPointND);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((ToColumn != null ? ToColumn.GetHashCode() : 0) * 397);
            }
        }
    }
}
