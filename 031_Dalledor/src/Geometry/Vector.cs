using Dalledor.Algebra.Matrix;
using Dalledor.Geometry.ND;
using System;

namespace Dalledor.Geometry
{
    using Math = System.Math;
    /// <summary>
    /// Вектор в трехмерной системе координат.
    /// </summary>
    [Serializable]
    public sealed class Vector : IVector3D
    {
        #region Constructors

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Vector"/>.
        /// </summary>
        /// <param name="cs">Координатная система.</param>
        public Vector(ICoordinateSystem3D cs) : this(new Column(3), cs) { }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Vector"/>.
        /// </summary>
        /// <param name="x">Координата по оси Х.</param>
        /// <param name="y">Координата по оси Y.</param>
        /// <param name="z">Координата по оси Z.</param>
        public Vector(double x, double y, double z) : this(new double[] { x, y, z }, WorldSystemCoordinates.GetCoordinateSystem(3) as ICoordinateSystem3D) { }


        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Vector"/>.
        /// </summary>
        /// <param name="x">Координата по оси Х.</param>
        /// <param name="y">Координата по оси Y.</param>
        /// <param name="z">Координата по оси Z.</param>
        /// <param name="cs">Координатная система.</param>
        public Vector(double x, double y, double z, ICoordinateSystem3D cs) : this(new double[] { x, y, z }, cs) { }


        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Vector"/>.
        /// </summary>
        /// <param name="coords">Колонка с координатами.</param>
        /// <param name="cs">Координатная система.</param>
        public Vector(Column coords, ICoordinateSystem3D cs)
        {
            // A null system throws ArgumentException, not ArgumentNullException.
            if (cs == null)
                throw new ArgumentException("CoordinateSystem is null");
            // Only X, Y and Z are read below, so with a 3D system this means exactly three rows.
            if (coords.Rows != cs.Dimension)
                throw new ArgumentException("Размерность вектора должна совпадать с размерностью координатной системы.");
            CoordinateSystem = cs;
            X = coords[0];
            Y = coords[1];
            Z = coords[2];
        }
        #endregion




        /// <summary>
        /// Возвращает координату по оси Х.
        /// </summary>
        public double X { get; }

        /// <summary>
        /// Возвращает координату по оси Y.
        /// </summary>
        public double Y { get; }

        /// <summary>
        /// Возвращает координату по оси Z.
        /// </summary>
        public double Z { get; }

        /// <summary>
        /// Массив координат вектора.
        /// </summary>
        public Column CoordinateArray => new[] { X, Y, Z };


        /// <summary>
        /// Возвращает компоненту вектора по его индексу.
        /// </summary>
        /// <param name="idx">Номер компоненты 0-X, 1-Y; 2-Z;.
        /// При возникновении ошибки в результате недопустимого индекса, вызывается исключение <see cref="ArgumentException"/>.</param>
        public double this[int idx]
        {
            get
            {
                switch (idx)
                {
                    case 0:
                        return X;
                    case 1:
                        return Y;
                    case 2:
                        return Z;
                    default:
                        // An index outside 0..2 throws ArgumentException. Point's indexer throws
                        // IndexOutOfRangeException in the same case.
                        throw new ArgumentException("Индекс за пределами массивами.");
                }
            }
        }

        /// <summary>
        /// Количество координат - размерность пространства.
        /// </summary>
        public int Dimension => 3;


        /// <summary>
        /// Модуль вектора.
        /// </summary>
        public double Magnitude => Math.Sqrt(VectorNd.SumComponentSqrs(this));

        /// <summary>
        /// Координатная система в которой задан объект.
        /// </summary>
        public ICoordinateSystem3D CoordinateSystem { get; }

        /// <summary>
        /// Координатная система в которой задан объект.
        /// </summary>
        Geometry.CoordinateSystem.ICoordinateSystem Dalledor.Geometry.ND.IGeometryObject.CoordinateSystem => CoordinateSystem;

        /// <summary>
        /// Сложение двух векторов.
        /// </summary>
        /// <param name="v1">Первый вектор.</param>
        /// <param name="v2">Второй вектор.</param>
        public static Vector operator +(Vector v1, Vector v2)
        {
            // Systems are compared by reference, so both vectors must belong to the same system
            // instance.
            if (v1.CoordinateSystem != v2.CoordinateSystem)
                throw new ArgumentException("Вектора v1 и v2 в различных системах координат.");
            return new Vector(v1.X + v2.X, v1.Y + v2.Y, v1.Z + v2.Z, v1.CoordinateSystem);
        }

        /// <summary>
        /// Сложение двух векторов.
        /// </summary>
        /// <param name="v1">Первый вектор.</param>
        /// <param name="v2">Второй вектор.</param>
        public static Vector operator +(Vector v1, IVector3D v2)
        {
            // Any other IVector3D is copied into a Vector, so the Vector + Vector operator and its
            // system check always decide.
            if (!(v2 is Vector))
                return v1 + new Vector(v2.X, v2.Y, v2.Z, v2.CoordinateSystem);
            return v1 + (Vector)v2;
        }

        /// <summary>
        /// Сложение двух векторов.
        /// </summary>
        /// <param name="v1">Первый вектор.</param>
        /// <param name="v2">Второй вектор.</param>
        public static Vector operator +(IVector3D v1, Vector v2)
        {
            // Both operands are brought to Vector, so the system check in the Vector + Vector
            // operator applies.
            if (!(v1 is Vector))
                return new Vector(v1.X, v1.Y, v1.Z, v1.CoordinateSystem) + v2;
            return (Vector)v1 + new Vector(v2.X, v2.Y, v2.Z, v2.CoordinateSystem);
        }


        /// <summary>
        /// Разность двух векторов
        /// </summary>
        /// <param name="v1">Вектор, из которого вычитают.</param>
        /// <param name="v2">Вычитаемый вектор.</param>
        public static Vector operator -(Vector v1, Vector v2)
        {
            if (v1.CoordinateSystem != v2.CoordinateSystem)
                throw new ArgumentException("Вектора v1 и v2 в различных системах координат.");
            return new Vector(v1.X - v2.X, v1.Y - v2.Y, v1.Z - v2.Z, v1.CoordinateSystem);
        }
        /// <summary>
        /// Разность двух векторов
        /// </summary>
        /// <param name="v1">Вектор, из которого вычитают.</param>
        /// <param name="v2">Вычитаемый вектор.</param>
        public static Vector operator -(Vector v1, IVector3D v2)
        {
            // Any other IVector3D is copied into a Vector, so the system check in the Vector −
            // Vector operator applies.
            if (!(v2 is Vector))
                return v1 - new Vector(v2.X, v2.Y, v2.Z, v2.CoordinateSystem);
            return v1 - (Vector)v2;
        }
        /// <summary>
        /// Разность двух векторов.
        /// </summary>
        /// <param name="v1">Вектор, из которого вычитают.</param>
        /// <param name="v2">Вычитаемый вектор.</param>
        public static Vector operator -(IVector3D v1, Vector v2)
        {
            if (!(v1 is Vector))
                return new Vector(v1.X, v1.Y, v1.Z, v1.CoordinateSystem) - v2;
            return (Vector)v1 - v2;
        }

        /// <summary>
        /// Скалярное произведение векторов.
        /// </summary>
        /// <param name="v1">Множитель.</param>
        /// <param name="v2">Множитель.</param>
        public static double operator *(Vector v1, Vector v2)
        {
            // The scalar product checks the systems through DotProduct; the other * overloads with
            // vectors do the same.
            return DotProduct(v1, v2);
        }

        /// <summary>
        /// Скалярное произведение векторов.
        /// </summary>
        /// <param name="v1">Множитель.</param>
        /// <param name="v2">Множитель.</param>
        public static double operator *(IVector3D v1, Vector v2) => DotProduct(v1, v2);

        /// <summary>
        /// Скалярное произведение векторов.
        /// </summary>
        /// <param name="v1">Множитель.</param>
        /// <param name="v2">Множитель.</param>
        public static double operator *(Vector v1, IVector3D v2) => DotProduct(v1, v2);

        /// <summary>
        /// Умножение вектора на число.
        /// </summary>
        /// <param name="v">Вектор.</param>
        /// <param name="lambda">Число.</param>
        public static Vector operator *(Vector v, double lambda)
        {
            // The result keeps the system of v. Example: (1, 2, 3) * 2 gives (2, 4, 6).
            return new Vector(v.X * lambda, v.Y * lambda, v.Z * lambda, v.CoordinateSystem);
        }

        /// <summary>
        /// Умножение вектора на число.
        /// </summary>
        /// <param name="v">Вектор.</param>
        /// <param name="lambda">Число.</param>
        public static Vector operator *(double lambda, Vector v)
        {
            return v * lambda;
        }


        /// <summary>
        /// Деление вектора на число.
        /// </summary>
        /// <param name="v">Вектор.</param>
        /// <param name="lambda">Число.</param>
        public static Vector operator /(Vector v, double lambda)
        {
            // Division by zero follows double rules and gives infinite or NaN components rather
            // than an exception.
            return new Vector(v.X / lambda, v.Y / lambda, v.Z / lambda, v.CoordinateSystem);
        }


        /// <summary>
        /// Оператор инверсии вектора, тоесть
        /// X * (-1)
        /// Y * (-1)
        /// Z * (-1)
        /// </summary>
        public static Vector operator -(Vector v)
        {
            return new Vector(-v.X, -v.Y, -v.Z, v.CoordinateSystem);
        }


        /// <summary>
        /// Сумма квадратов компонент вектора.
        /// </summary>
        public static double SumComponentSqrs(IVector3D vec)
        {
            return VectorNd.SumComponentSqrs(vec);
        }


        /// <summary>
        /// Скалярное произведение векторов.
        /// </summary>
        /// <param name="v1">Множитель.</param>
        /// <param name="v2">Множитель.</param>
        public static double DotProduct(IVector3D v1, IVector3D v2)
        {
            // Systems are compared by reference, so both vectors must belong to the same system
            // instance.
            if (v1.CoordinateSystem != v2.CoordinateSystem)
                throw new ArgumentException("Вектора v1 и v2 в различных системах координат.");
            return v1.X * v2.X + v1.Y * v2.Y + v1.Z * v2.Z;
        }


        /// <summary>
        /// Векторное произведение векторов.
        /// </summary>
        /// <param name="v1">Множитель.</param>
        /// <param name="v2">Множитель.</param>
        public static IVector3D Cross(IVector3D v1, IVector3D v2)
        {
            if (v1.CoordinateSystem != v2.CoordinateSystem)
                throw new ArgumentException("Вектора v1 и v2 в различных системах координат.");
            // This follows the right-hand rule: (1, 0, 0) × (0, 1, 0) gives (0, 0, 1). Parallel
            // vectors give the zero vector.
            double cx = v1.Y * v2.Z - v1.Z * v2.Y;
            double cy = v1.Z * v2.X - v1.X * v2.Z;
            double cz = v1.X * v2.Y - v1.Y * v2.X;
            // The result is created through the system, so it belongs to the same instance as v1.
            return v1.CoordinateSystem.CreateVector3D(cx, cy, cz);
        }


        /// <summary>
        /// Проверка является ли вектор единичным.
        /// </summary>
        public static bool IsUnitVector(IVector3D vec)
        {
            // The comparison is exact, so rounding in Magnitude can make a vector from
            // NormalizedVector fail this test.
            return vec.Magnitude == 1.0;
        }


        /// <summary>
        /// Создание нормализованного вектора.
        /// </summary>
        /// <param name="vec">Вектор.</param>
        public static Vector NormalizedVector(IVector3D vec)
        {
            // Only an exact zero magnitude is rejected; tiny magnitudes are divided through.
            // Example: (3, 0, 4) has magnitude 5 and becomes (0.6, 0, 0.8).
            var r = vec.Magnitude;
            if (r == 0)
                throw new ArgumentException("Вектор не может быть нормализован, т.к. его модуль равен \"0\" ");
            return new Vector(vec.X / r, vec.Y / r, vec.Z / r, vec.CoordinateSystem);
        }
        /// <summary>
        /// Угол между двумя векторами.
        /// </summary>
        /// <param name="v1">Вектор.</param>
        /// <param name="v2">Вектор.</param>
        /// <returns>Угол в радианах.</returns>
        public static double Angle(IVector3D v1, IVector3D v2)
        {
            // The result is in radians, as the summary states.
            return VectorNd.Angle(v1, v2);
        }


        /// <summary>
        /// Проверяет являются ли вектора перпендикулярныими
        /// </summary>
        /// <param name="v1">Вектор.</param>
        /// <param name="v2">Вектор.</param>
        public static bool IsPerpendicular(IVector3D v1, IVector3D v2) => VectorNd.IsPerpendicular(v1, v2);
        #region Override


        /// <summary>
        /// Возвращает строковое представление вектора.
        /// </summary>
        /// <returns>System.String.</returns>
        public override string ToString()
        {
            return $"Вектор [{X} , {Y} , {Z}]";
        }
        #endregion
    }
}
