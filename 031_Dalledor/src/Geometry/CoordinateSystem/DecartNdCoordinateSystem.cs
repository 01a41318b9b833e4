using System;
using Dalledor.Algebra.Matrix;
using Dalledor.Geometry.ND;

namespace Dalledor.Geometry.CoordinateSystem
{
    [Serializable]
    public class DecartNdCoordinateSystem : ICoordinateSystem
    {
        public DecartNdCoordinateSystem(int dim)
        {
            Basis = null;
            // Dimension has to be set before the basis is built: each basis vector is created with
            // this system, and its constructor compares the coordinate count against Dimension.
            Dimension = dim;
            Origin = new PointNd(this);
            // Basis vectors are bound to this instance, so they combine with vectors from its
            // factory methods and not with those of another system of the same dimension.
            Basis = GetBasisVectors(dim);
        }

        #region ICoordinateSystem Members

        public PointNd Origin { get; }

        public IVectorNd[] Basis { get; }

        /// <summary>
        ///     Создает точку по заданному массиву координат <param name="coords"></param>
        /// </summary>
        /// <param name="coords">Массив координаты точки</param>
        /// <returns>Созданная точка</returns>
        public IPointNd CreatePoint(double[] coords)
        {
            // Length checks here throw ArgumentException with no message, before the PointNd or
            // VectorNd constructor runs.
            if (coords.Length != Dimension)
                throw new ArgumentException();
            return new PointNd((Column) coords, this);
        }

        /// <summary>
        ///     Создает точку по заданным координатам <param name="coords"></param>
        /// </summary>
        /// <param name="coords">Координаты точки</param>
        /// <returns>Созданная точка</returns>
        public IPointNd CreatePoint(Column coords)
        {
            if (coords.Rows != Dimension)
                throw new ArgumentException();
            return new PointNd(coords, this);
        }

        /// <summary>
        ///     Создает точку с нулевыми координатами
        /// </summary>
        /// <returns>Созданная точка</returns>
        public IPointNd CreatePoint()
        {
            return new PointNd(this);
        }

        /// <summary>
        ///     Создает нулевой вектор в массиве координат.
        /// </summary>
        /// <returns>Созданный вектор</returns>
        public IVectorNd CreateVector()
        {
            return new VectorNd(this);
        }

        public IVectorNd CreateVector(double[] coords)
        {
            if (coords.Length != Dimension)
                throw new ArgumentException();
            return new VectorNd(coords, this);
        }

        public IVectorNd CreateVector(Column coords)
        {
            if (coords.Rows != Dimension)
                throw new ArgumentException();
            return new VectorNd(coords, this);
        }

        public int Dimension { get; }

        #endregion

        #region Local methods

        /// <summary>
        ///     Метод строит базисы декартой системы координат для n-мерного пространства
        /// </summary>
        /// <param name="dimension"> n-мерное пространство</param>
        /// <returns> Набор базисов(ортов) декартой системы координат </returns>
        private IVectorNd[] GetBasisVectors(int dimension)
        {
            // Row i of the identity: for dimension 3 the basis is (1,0,0), (0,1,0), (0,0,1). A
            // dimension of 0 gives an empty array.
            var res = new VectorNd[dimension];
            for (var i = 0; i < dimension; i++)
            {
                var tmp = new double[dimension];
                for (var j = 0; j < dimension; j++)
                    tmp[j] = i == j ? 1 : 0;
                res[i] = new VectorNd(tmp, this);
            }
            return res;
        }

        #endregion
    }
}
