using Dalledor.Geometry.CoordinateSystem;
using Dalledor.Geometry.ND;
using System;
using Dalledor.Algebra.Matrix;

namespace Dalledor.Geometry
{
    /// <summary>
    /// 3D Decart coordinate system.
    /// </summary>
    [Serializable]
    public sealed class Decart3DCoordinateSystem : BaseCoordinateSystem, ICoordinateSystem3D
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Decart3DCoordinateSystem"/> class.
        /// </summary>
        public Decart3DCoordinateSystem() : base(3) { }


        /// <summary>
        /// Initializes a new instance of the <see cref="Decart3DCoordinateSystem"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public Decart3DCoordinateSystem(string name) : base(3, name) { }


        /// <summary>
        /// Создает точку с начальными координатами (0,0,0)
        /// </summary>
        /// <returns>IPoint3D.</returns>
        public IPoint3D CreatePoint3D() => new Point(this);

        /// <summary>
        /// Создает точку с заданными координатами.
        /// </summary>
        /// <param name="x">X-координата точки</param>
        /// <param name="y">Y-координата точки</param>
        /// <param name="z">Z-координата точки</param>
        /// <returns>IPoint3D.</returns>
        public IPoint3D CreatePoint3D(double x, double y, double z)
        {
            // The array converts implicitly to Column, so this call goes through the Column
            // overload and its length check; three elements always pass it.
            return CreatePoint3D(new double[] { x, y, z });
        }

        /// <summary>
        /// Создает точку с заданными координатами
        /// </summary>
        /// <param name="p">Колонка с координатами point[0],point[1],point[2].</param>
        /// <returns>IPoint3D.</returns>
        private IPoint3D CreatePoint3D(Column p)
        {
            // The ND interface's CreatePoint(double[]) can pass an array of any length, so a wrong
            // length is rejected here with ArgumentException.
            if (p.Rows != 3) throw new ArgumentException("Длинна колонки не равна 3!");
            // The point keeps this instance as its system. Plane, Ray, Vector and the transforms
            // compare systems with != on interface types, which is a reference comparison, so
            // points from a second system with the same name still count as different.
            return new Point(p[0], p[1], p[2], this);
        }

        /// <summary>
        /// Создает нулевой вектор
        /// </summary>
        /// <returns>IVector3D.</returns>
        public IVector3D CreateVector3D() => new Vector(this);

        /// <summary>
        /// Создает вектор с заданными координатами
        /// </summary>
        /// <param name="x">X-координата вектора.</param>
        /// <param name="y">Y-координата вектора.</param>
        /// <param name="z">Z-координата вектора.</param>
        /// <returns>IVector3D.</returns>
        public IVector3D CreateVector3D(double x, double y, double z)
        {
            // The array converts implicitly to Column, so the length check of the public Column
            // overload applies here as well.
            return CreateVector3D(new double[] { x, y, z });
        }

        /// <summary>
        /// Создает вектор с заданными координатами
        /// </summary>
        /// <param name="v">Колонка содержащая координаты вектора vector[0],vector[1],vector[2].</param>
        /// <returns>IVector3D.</returns>
        public IVector3D CreateVector3D(Column v)
        {
            // This must be checked before v[0..2] are read, so that a short column throws
            // ArgumentException here and not a failure from the indexer.
            if (v.Rows != 3)
                throw new ArgumentException("Длинна колонки не равна 3!");
            return new Vector(v[0], v[1], v[2], this);
        }

        /// <summary>
        /// Создает точку с начальными координатами (0,0,0)
        /// </summary>
        /// <returns>IPoint3D.</returns>
        IPointNd ICoordinateSystem.CreatePoint() => CreatePoint3D();

        /// <summary>
        /// Создает точку с заданными координатами.
        /// </summary>
        /// <param name="p">Координаты точки p[0],p[1],p[2].</param>
        /// <returns>IPoint3D.</returns>
        IPointNd ICoordinateSystem.CreatePoint(double[] p) => CreatePoint3D(p);

        /// <summary>
        /// Создает точку с заданными координатами
        /// </summary>
        /// <param name="p">Колонка с координатами point[0],point[1],point[2].</param>
        /// <returns>IPoint3D.</returns>
        IPointNd ICoordinateSystem.CreatePoint(Column p) => CreatePoint3D(p);

        /// <summary>
        /// Создает нулевой вектор
        /// </summary>
        /// <returns>IVector3D.</returns>
        IVectorNd ICoordinateSystem.CreateVector() => CreateVector3D();

        /// <summary>
        /// Создает вектор с заданными координатами
        /// </summary>
        /// <param name="v">Координаты вектора vector[0],vector[1],vector[2].</param>
        /// <returns>IVector3D.</returns>
        IVectorNd ICoordinateSystem.CreateVector(double[] v) => CreateVector3D(v);

        /// <summary>
        /// Создает вектор с заданными координатами
        /// </summary>
        /// <param name="v">Колонка содержащая координаты вектора vector[0],vector[1],vector[2].</param>
        /// <returns>IVector3D.</returns>
        IVectorNd ICoordinateSystem.CreateVector(Column v) => CreateVector3D(v);
    }
}
