using Dalledor.Geometry.ND;
using System;
using Dalledor.Algebra.Matrix;

namespace Dalledor.Geometry
{
    /// <summary>
    /// Точка в трехмерной системе координат.
    /// </summary>
    [Serializable]
    public struct Point : IPoint3D
    {
        #region Constructors

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Point"/>.
        /// </summary>
        /// <param name="cs">Кординатная система.</param>
        public Point(ICoordinateSystem3D cs) : this(0, 0, 0, cs) { }


        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Point"/>.
        /// </summary>
        /// <param name="x">Координата точки по оси Х.</param>
        /// <param name="y">Координата точки по оси Y.</param>
        /// <param name="z">Координата точки по оси Z.</param>
        public Point(double x, double y, double z) : this(x, y, z, WorldSystemCoordinates.GetCoordinateSystem(3) as ICoordinateSystem3D) { }


        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Point"/>.
        /// </summary>
        /// <param name="x">Координата точки по оси Х.</param>
        /// <param name="y">Координата точки по оси Y.</param>
        /// <param name="z">Координата точки по оси Z.</param>
        /// <param name="cs">Координатная система.</param>
        public Point(double x, double y, double z, ICoordinateSystem3D cs) : this(new double[] { x, y, z }, cs) { }


        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Point"/>.
        /// </summary>
        /// <param name="coords">Колонка, содержащая координаты точки.</param>
        /// <param name="cs">Координатная система.</param>
        public Point(Column coords, ICoordinateSystem3D cs)
        {
            // The (x, y, z) constructor gets its system through an as cast, so a world system that
            // is not 3D arrives here as null. default(Point) skips every constructor and leaves
            // CoordinateSystem null, and RadiusVector then throws.
            if (cs == null)
                throw new ArgumentException("CoordinateSystem is null");
            // X, Y and Z are the only coordinates kept, so a system of any other dimension is
            // rejected.
            if (cs.Dimension != 3)
                throw new ArgumentException(string.Format("Размерность координатной системы не равна 3. {0}", cs.Dimension));

            // Exactly three rows are allowed. The four-row column from ToColumn cannot be passed
            // back in here.
            if (coords.Rows != 3)
                throw new ArgumentException(string.Format("Длинна вектора не равна 3. {0}", coords.Rows));

            CoordinateSystem = cs;
            X = coords[0];
            Y = coords[1];
            Z = coords[2];

        }
        #endregion

        /// <summary>
        /// Координата точки по оси Х.
        /// </summary>
        public double X { get; }        

        /// <summary>
        /// Координата точки по оси Y.
        /// </summary>
        public double Y { get; }

        /// <summary>
        /// Координата точки по оси Z.
        /// </summary>
        public double Z { get; }

        /// <summary>
        /// Координаты точки.
        /// </summary>
        /// <param name="index">Номер координаты: X->0, Y->1, Z->2</param>
        /// <returns>Координата.</returns>
        public double this[int index]
        {
            get
            {
                // An index outside 0..2 throws IndexOutOfRangeException. Vector's indexer throws
                // ArgumentException in the same case.
                switch (index)
                {
                    case 0:return X;
                    case 1:return Y;
                    case 2:return Z;
                    default :throw new IndexOutOfRangeException("Не верный индекс");                    
                }
            }
        }

        /// <summary>
        /// Колонка, содержащая координаты точки.
        /// </summary>
        public Column ToColumn => new double[] { X, Y, Z, 1 };

        /// <summary>
        /// Координатная система точки
        /// </summary>
        public ICoordinateSystem3D CoordinateSystem { get; }

        /// <summary>
        /// The ND interface member returns the same 3D radius vector.
        /// </summary>
        IVectorNd IPointNd.RadiusVector => RadiusVector;
        /// <summary>
        /// Координатная система точки.
        /// </summary>
        Geometry.CoordinateSystem.ICoordinateSystem Dalledor.Geometry.ND.IGeometryObject.CoordinateSystem => CoordinateSystem;

        /// <summary>
        /// Радиус - вектор точки.
        /// </summary>
        public IVector3D RadiusVector => CoordinateSystem.CreateVector3D(X, Y, Z);

        /// <summary>
        /// Возвращает строковое представление точки.
        /// </summary>
        public override string ToString()
        {
            // string.Format with no provider formats the numbers with the current culture.
            return string.Format("Точка [{0} , {1} , {2}]", X, Y, Z);
        }
    }
}
