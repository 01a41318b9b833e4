using Dalledor.Algebra.Matrix;
using Dalledor.Geometry.ND;
using Dalledor.Geometry.TransformCS;
using System;
using System.Collections.Generic;
using Matrix = Dalledor.Algebra.Matrix.Matrix;

namespace Dalledor.Geometry
{
    using Math = System.Math;
    /// <summary>
    /// Линейное преобразования в трехмерном пространстве.
    /// </summary>
    /// <seealso cref="Dalledor.Geometry.TransformCS.BaseTransformInOneSpase" />
    public sealed class LinearTransformIn3DSpase : BaseTransformInOneSpase
    {
        /// <summary>
        /// This is a 4x4 homogeneous matrix. It multiplies the column (x, y, z, 1) of a point in
        /// the initial system and gives that point in the final system.
        /// </summary>
        private readonly Matrix _currentTransform; // начальнаяСК -> конечнаяСК 
        /// <summary>
        /// This is the reverse mapping. The four-argument constructor takes it as given and does
        /// not check it against the forward matrix.
        /// </summary>
        private readonly Matrix _backTransform; // конечнаяСК -> начальнаяСК

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="LinearTransformIn3DSpase"/>.
        /// </summary>
        /// <param name="inital">Начальная система координат.</param>
        /// <param name="final">Конечная система координат.</param>
        /// <param name="initalToFinal">Матрица преобразования из одной системы в другую.</param>
        public LinearTransformIn3DSpase(ICoordinateSystem3D inital, ICoordinateSystem3D final, Matrix initalToFinal) :
            this(inital, final, initalToFinal, MatrixAlgebra.InverseMatrix(initalToFinal))
        { }


        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="LinearTransformIn3DSpase"/>.
        /// </summary>
        /// <param name="inital">Начальная система координат.</param>
        /// <param name="final">Конечная система координат.</param>
        /// <param name="initalToFinal">Матрица преобразования из одной системы в другую.</param>
        /// <param name="finalToInital">Матрица преобразования из одной системы в другую.</param>
        public LinearTransformIn3DSpase(ICoordinateSystem3D inital, ICoordinateSystem3D final, Matrix initalToFinal, Matrix finalToInital) : base(inital, final)
        {
            Initial3D = inital;
            Final3D = final;

            // Only the column count is checked. It must be 4 to multiply the four-row column that
            // Point.ToColumn returns.
            if (initalToFinal.Columns != 4 || finalToInital.Columns != 4)
                throw new ArgumentException("Матрица не соответствует линейному преобразованию!");
            _currentTransform = initalToFinal;
            _backTransform = finalToInital;
        }

        /// <summary>
        /// Возвращает матрицу перехода из начального в конечное состояние
        /// </summary>
        public Matrix MatrixCurentTransform => _currentTransform;

        /// <summary>
        /// Возвращает матрицу перехода из конечного в начальечное состояние
        /// </summary>
        public Matrix MatrixBackTransform => _backTransform;

        /// <summary>
        /// Начальная система координат.
        /// </summary>
        public ICoordinateSystem3D Initial3D { get; }

        /// <summary>
        /// Конечная система координат.
        /// </summary>
        public ICoordinateSystem3D Final3D { get; }
        #region IPoint3D
        /// <summary>
        /// Преобразует точку point из начальной системы координат в конечную систему координат.
        /// </summary>
        /// <param name="point">Точка в начальной системе координат.</param>
        /// <returns>Точка в конечной системе координат.</returns>
        public IPoint3D Transform(IPoint3D point)
        {
            // Systems are compared by reference. A point must belong to the same instance as
            // InitialCs.
            if (point.CoordinateSystem != InitialCs)
                throw new ArgumentException("Точка задана не в конечной системе координат!");
            // The point becomes (x, y, z, 1) before the multiplication, so the last matrix column
            // acts as a translation.
            var tmp =
                MatrixCurentTransform *
                point.ToColumn;
            // Dividing by w brings the result back to Cartesian form. The rotation and move
            // matrices below keep a last row of (0, 0, 0, 1), so w stays 1. A w of 0 gives
            // infinite or NaN coordinates and no exception. Example: a move by (1, 2, 3) turns (0,
            // 0, 0, 1) into (1, 2, 3, 1), which gives the point (1, 2, 3).
            tmp /= tmp[3];
            return Final3D.CreatePoint3D(tmp[0], tmp[1], tmp[2]);
        }

        /// <summary>
        /// Преобразует массив точек pointArray из начальной системы координат в конечную систему координат.
        /// </summary>
        /// <param name="points">Массив точек в начальной системе координат.</param>
        /// <returns>Массив точек в конечной системе координат.</returns>
        public IEnumerable<IPoint3D> Transform(IEnumerable<IPoint3D> points)
        {
            // The list is filled eagerly. An empty input gives an empty list, and the first point
            // in a foreign system throws before any result is returned.
            var l = new List<IPoint3D>();
            foreach (var point in points)
                l.Add(Transform(point));
            return l;
        }

        /// <summary>
        /// Преобразует точку point из конечной системы координат в начальную систему координат.
        /// </summary>
        /// <param name="point">Точка в конечной системе координат.</param>
        /// <returns>Точка в начальной системе координат.</returns>
        public IPoint3D BackTransform(IPoint3D point)
        {
            // Systems are compared by reference. A point must belong to the same instance as
            // FinalCs.
            if (point.CoordinateSystem != FinalCs)
                throw new ArgumentException("Точка задана не в конечной системе координат!");
            var tmp =
                MatrixBackTransform *
                point.ToColumn;
            // As in Transform, the division by w assumes that the inverse matrix keeps w nonzero.
            tmp /= tmp[3];
            return Initial3D.CreatePoint3D(tmp[0], tmp[1], tmp[2]);
        }

        /// <summary>
        /// Преобразует массив точек pointArray из конечной системы координат в начальную систему координат.
        /// </summary>
        /// <param name="points">Массив точек в конечной системе координат.</param>
        /// <returns>Массив точек в начальной системе координат.</returns>
        public IEnumerable<IPoint3D> BackTransform(IEnumerable<IPoint3D> points)
        {
            var l = new List<IPoint3D>();
            foreach (var point in points)
                l.Add(BackTransform(point));
            return l;
        }
        #endregion
        #region IVector3D
        /// <summary>
        /// Преобразует вектор vector из начальной системы координат в конечную систему координат.
        /// </summary>
        /// <param name="vector">Вектор в начальной системе координат.</param>
        /// <returns>Вектор в конечной системе координат.</returns>
        public IVector3D Transform(IVector3D vector)
        {
            if (vector.CoordinateSystem != InitialCs)
                throw new ArgumentException("Точка задана не в конечной системе координат!");
            // The vector becomes (x, y, z, 0), so the translation column is not applied. With a
            // move matrix of (5, 0, 0), the vector (1, 0, 0) stays (1, 0, 0).
            var column = new Column(4);
            column[0] = vector.X;
            column[1] = vector.Y;
            column[2] = vector.Z;
            var tmp = MatrixCurentTransform * column;
            return Final3D.CreatePoint3D(tmp[0], tmp[1], tmp[2]).RadiusVector;
        }

        /// <summary>
        /// Преобразует массив векторов vectorArray из начальной системы координат в конечную систему координат.
        /// </summary>
        /// <param name="points">Массив векторов в начальной системе координат.</param>
        /// <returns>Массив векторов в конечной системе координат.</returns>
        public IEnumerable<IVector3D> Transform(IEnumerable<IVector3D> points)
        {
            var l = new List<IVector3D>();
            foreach (var point in points)
                l.Add(Transform(point));
            return l;
        }

        /// <summary>
        /// Преобразует вектор vector из конечной системы координат в начальную систему координат.
        /// </summary>
        /// <param name="vector">Вектор в конечной системе координат.</param>
        /// <returns>Вектор в начальной системе координат.</returns>
        public IVector3D BackTransform(IVector3D vector)
        {
            if (vector.CoordinateSystem != FinalCs)
                throw new ArgumentException("Точка задана не в конечной системе координат!");
            // The vector becomes (x, y, z, 0), so the translation in the inverse matrix is not
            // applied to it.
            var column = new Column(4);
            column[0] = vector.X;
            column[1] = vector.Y;
            column[2] = vector.Z;
            var tmp = MatrixBackTransform * column;
            return Initial3D.CreatePoint3D(tmp[0], tmp[1], tmp[2]).RadiusVector;
        }

        /// <summary>
        /// Преобразует массив векторов vectorArray из конечной системы координат в начальную систему координат.
        /// </summary>
        /// <param name="points">Массив векторов в конечной системе координат.</param>
        /// <returns>Массив векторов в начальной системе координат.</returns>
        public IEnumerable<IVector3D> BackTransform(IEnumerable<IVector3D> points)
        {
            var l = new List<IVector3D>();
            foreach (var point in points)
                l.Add(BackTransform(point));
            return l;
        }
        #endregion
        #region Override IPointNd, IVectorNd

        /// <summary>
        /// Преобразует точку point из начальной системы координат в конечную систему координат.
        /// </summary>
        /// <param name="point">Точка в начальной системе координат.</param>
        /// <returns>Точка в конечной системе координат.</returns>
        public override IPointNd Transform(IPointNd point)
        {
            // The as cast yields null for a point that is not 3D. The typed overload then throws
            // NullReferenceException when it reads CoordinateSystem.
            return Transform(point as IPoint3D);
        }

        /// <summary>
        /// Преобразует вектор vector из начальной системы координат в конечную систему координат.
        /// </summary>
        /// <param name="vector">Вектор в начальной системе координат.</param>
        /// <returns>Вектор в конечной системе координат.</returns>
        public override IVectorNd Transform(IVectorNd vector)
        {
            // The as cast yields null for a vector that is not 3D, and the typed overload then
            // throws NullReferenceException.
            return Transform(vector as IVector3D);
        }


        /// <summary>
        /// Преобразует точку point из конечной системы координат в начальную систему координат.
        /// </summary>
        /// <param name="point">Точка в конечной системе координат.</param>
        /// <returns>Точка в начальной системе координат.</returns>
        public override IPointNd BackTransform(IPointNd point)
        {
            return BackTransform(point as IPoint3D);
        }

        /// <summary>
        /// Преобразует вектор vector из конечной системы координат в начальную систему координат.
        /// </summary>
        /// <param name="vector">Вектор в конечной системе координат.</param>
        /// <returns>Вектор в начальной системе координат.</returns>
        public override IVectorNd BackTransform(IVectorNd vector)
        {
            return BackTransform(vector as IVector3D);
        }
        #endregion
        #region Static matrix methods

        /// <summary>
        /// Возвращает матрицу поворота вокруг оси Х.
        /// </summary>
        /// <param name="angle">Угол поворота.</param>
        public static Matrix GetRotationMatrixAtX(double angle)
        {
            // Math.Sin and Math.Cos take radians, so the angle is in radians.
            double sin = Math.Sin(angle);
            double cos = Math.Cos(angle);
            // Applied to a column, an angle of π/2 maps the y axis (0, 1, 0) to (0, 0, -1).
            Matrix mat = (Matrix) new double[,] {
                            { 1  , 0  , 0  , 0 },
                            { 0  , cos, sin, 0 },
                            { 0  ,-sin, cos, 0 },
                            { 0  , 0  , 0  , 1 }
                        };
            return mat;
        }


        /// <summary>
        /// Возвращает матрицу поворота вокруг оси Y.
        /// </summary>
        /// <param name="angle">Угол поворота.</param>
        public static Matrix GetRotationMatrixAtY(double angle)
        {
            double sin = Math.Sin(angle);
            double cos = Math.Cos(angle);
            // Applied to a column, an angle of π/2 maps the x axis (1, 0, 0) to (0, 0, 1).
            Matrix mat = (Matrix) new double[,] {
                            { cos, 0  ,-sin, 0 },
                            { 0  , 1  , 0  , 0 },
                            { sin, 0  , cos, 0 },
                            { 0  , 0  , 0  , 1 }
                        };
            return mat;
        }


        /// <summary>
        /// Возвращает матрицу поворота вокруг оси Z.
        /// </summary>
        /// <param name="angle">Угол поворота.</param>
        public static Matrix GetRotationMatrixAtZ(double angle)
        {
            double sin = Math.Sin(angle);
            double cos = Math.Cos(angle);
            // Applied to a column, an angle of π/2 maps the x axis (1, 0, 0) to (0, -1, 0).
            Matrix mat = (Matrix) new double[,] {
                            { cos, sin, 0  , 0 },
                            { -sin, cos  , 0  , 0 },
                            { 0, 0  , 1  , 0 },
                            { 0  , 0  , 0  , 1 }
                        };
            return mat;
        }


        /// <summary>
        /// Возвращает матрицу поворота вокруг каждой из осей.
        /// </summary>
        /// <param name="angleX">Угол поворота вокруг оси Х.</param>
        /// <param name="angleY">Угол поворота вокруг оси Y.</param>
        /// <param name="angleZ">Угол поворота вокруг оси Z.</param>
        public static Matrix GetRotationMatrix(
            double angleX,
            double angleY,
            double angleZ)
        {
            // Matrix products do not commute. On a column, the Z rotation acts first, then Y, then
            // X, and reordering the factors changes the result.
            return
                GetRotationMatrixAtX(angleX) *
                GetRotationMatrixAtY(angleY) *
                GetRotationMatrixAtZ(angleZ);
        }

        /// <summary>
        /// Возвращает матрицу сдвига системы координат.
        /// </summary>
        /// <param name="vector">Вектор на который сдвигается точка.</param>
        public static Matrix GetMoveMatrix(IVector3D vector)
        {
            // The vector's coordinate system is not looked at; only its three components are used.
            return GetMoveMatrix(vector.X, vector.Y, vector.Z);
        }

        /// <summary>
        /// Возвращает матрицу сдвига точки.
        /// </summary>
        /// <param name="dx">Сдвиг по оси Х.</param>
        /// <param name="dy">Сдвиг по оси Y.</param>
        /// <param name="dz">Сдвиг по оси Z.</param>
        public static Matrix GetMoveMatrix(double dx, double dy, double dz)
        {
            // The translation sits in the last column. Applied to (1, 1, 1, 1), a move of (2, 0,
            // -1) gives (3, 1, 0, 1).
            Matrix Ltm = MatrixAlgebra.UnitMatrix(4);
            Ltm[0, 3] = dx;
            Ltm[1, 3] = dy;
            Ltm[2, 3] = dz;
            return Ltm;
        }
        #endregion
    }
}
