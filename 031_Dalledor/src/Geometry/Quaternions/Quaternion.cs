using System;
using Dalledor.Algebra.Matrix;

namespace Dalledor.Geometry.Quaternions
{
    using Math = System.Math;
    /// <summary>
    /// Кватернионы
    /// </summary>
    public sealed class Quaternion
    {
        //Пустой конструктор
        private Quaternion()
        {
        }
        
        /// <summary>
        /// Создание кватерниона на объекта IVector3D 
        /// </summary>
        /// <param name="p0">Действительная часть кватерниона</param>
        /// <param name="vector">Векторная часть кватерниона</param>
        public Quaternion(double p0, IVector3D vector)
        {
            // Norm is the length of (p0, x, y, z). For example, p0 = 1 with vector (1, 0, 0) gives
            // Norm √2, CosQ 0.7071, SinQ 0.7071 and Argument π/4.
            var mag = vector.Magnitude;
            Norm = Math.Sqrt(p0 * p0 + mag * mag);
            // A zero quaternion gets zero Vector and Direction, so Lambda1 to Lambda3 are zero.
            if (Norm <= 0.0)//Защита от нуля
            {
                Vector = new Vector(0, 0, 0, vector.CoordinateSystem);
                Direction = new Vector(0, 0, 0, vector.CoordinateSystem);
                return;
            }
            //основные переменные
            CosQ = p0 / Norm;
            Vector = new Vector(vector.X, vector.Y, vector.Z, vector.CoordinateSystem);
            // A zero vector part with nonzero p0 gives a zero Direction.
            Direction = mag > 0
                ? new Vector(vector.X / mag, vector.Y / mag, vector.Z / mag, vector.CoordinateSystem)
                : new Vector(0, 0, 0, vector.CoordinateSystem);
            // SinQ is derived from CosQ, so it is never negative and Argument stays within 0 to π;
            // the sign of the vector part is held by Direction.
            SinQ = Math.Sqrt(1.0 - CosQ * CosQ);
            Argument = Math.Acos(CosQ);
        }

        /// <summary>
        /// Создание кватерниона на основе параметров p0 и p1,p2,p3
        /// </summary>
        /// <param name="p0">Действительная часть кватерниона</param>
        /// <param name="p1">Коэффициент при векторе i единичного кватерниона</param>
        /// <param name="p2">Коэффициент при векторе j единичного кватерниона</param>
        /// <param name="p3">Коэффициент при векторе k единичного кватерниона</param>
        public Quaternion(double p0, double p1, double p2, double p3) : 
            this(p0, WorldSystemCoordinates.Default3DSystemCoordinate.CreateVector3D(p1, p2, p3)) { }

        //Приватный конструктор
        private Quaternion(double cos, double sin, IVector3D vector)
        {
            // Only unit quaternions are built here; cos² + sin² must equal 1 within 1e-5.
            if (Math.Abs(cos * cos + sin * sin - 1) > 1e-5)
                throw new ArgumentException("sin^2+cos^2 != 1");
            CosQ = cos;
            SinQ = sin;
            Direction = Vector.NormalizedVector(vector);
            Vector = new Vector(SinQ*Direction.X, SinQ*Direction.Y, SinQ*Direction.Z, vector.CoordinateSystem);
            // A Norm of 1 makes Lambda0 equal to cos and Vector equal to sin times the unit
            // direction.
            Norm = 1;
            var angle = Math.Acos(cos);
            if (cos < 0 && sin < 0)
                angle += Math.PI / 2;
            if (cos > 0 && sin < 0)
                angle = -angle;
            Argument = angle;
        }

        #region Установка и выемка полей
        //Векторная часть кватерниона
        public Vector Vector { get; }

        //Направление вращения
        public Vector Direction { get; }

        //координата при единичном векторе 1
        public double Lambda0 => CosQ*Norm;

        //Координата при единичном векторе i
        public double Lambda1 => Vector.X;

        //Координата при единичном векторе j
        public double Lambda2 => Vector.Y;

        //Координата при единичном векторе k
        public double Lambda3 => Vector.Z;

        //Длинна вектора [Lambda0; Lambda1; Lambda2; Lambda3]^T
        public double Norm { get; }
        internal double CosQ { get; }
        internal double SinQ { get; }
        internal double Argument { get; }
        #endregion

        #region Методы
        //вернуть обратный кватернион
        public Quaternion Invers() => new Quaternion(CosQ, -SinQ * Direction) / Norm;

        //вернуть сопряжённый кватернион
        public Quaternion Conjugation() => new Quaternion(Lambda0, -this.Vector);

        public override string ToString() => $"{Lambda0}; {Lambda1}i; {Lambda2}j; {Lambda3}k";

        public bool Equals(Quaternion q) => this == q;
        public override bool Equals(object obj)
        {
            var q = obj as Quaternion;
            // Checks for null by reference first, because the == operator dereferences both
            // operands.
            return !ReferenceEquals(q, null) && this == q;
        }
        public override int GetHashCode()
        {
            // unchecked lets the multiply by 397 wrap instead of throwing in a checked build.
            unchecked
            {
                var hashCode = Lambda0.GetHashCode();
                hashCode = (hashCode * 397) ^ Lambda1.GetHashCode();
                hashCode = (hashCode * 397) ^ Lambda2.GetHashCode();
                hashCode = (hashCode * 397) ^ Lambda3.GetHashCode();
                return hashCode;
            }
        }
        #endregion


        #region Статические методы
        //вернуть обратный кватернион
        public static Quaternion InversQuaternion(Quaternion q) => q.Invers();

        //вернуть сопряжённый кватернион
        public static Quaternion ConjugationQuaternion(Quaternion q) => q.Conjugation();

        /// <summary>
        /// Создание кватерниона, соответствующего повороту на угол angle вокруг вектора
        /// </summary>
        /// <param name="angle">Угол</param>
        /// <param name="direction">Вектор направления</param>
        /// <returns></returns>
        public static Quaternion CreateRotationQuaternion(double angle, IVector3D direction)
        {
            // Half angle: a rotation by angle maps to cos(angle/2) and to sin(angle/2) times the
            // unit axis. For π/2 about z, both are 0.7071.
            var q0 = Math.Cos(angle/2);
            var q = Math.Sin(angle/2);
            return new Quaternion(q0, q, Vector.NormalizedVector(direction));
        }

        /// <summary>
        /// Вычисление матрицы поворота, соответсвующей кватерниону
        /// </summary>
        /// <param name="rotationQuaternion">Кватернион, соответствующий повороту</param>
        /// <returns></returns>
        public static Matrix GetRotationMatrixFromQuaternion(Quaternion rotationQuaternion)
        {
            var q0 = rotationQuaternion.CosQ * rotationQuaternion.CosQ - rotationQuaternion.SinQ * rotationQuaternion.SinQ;
            var q = 2 * rotationQuaternion.CosQ * rotationQuaternion.SinQ;
            var nx = rotationQuaternion.Direction.X;
            var ny = rotationQuaternion.Direction.Y;
            var nz = rotationQuaternion.Direction.Z;
            var nx2 = nx * nx;
            var ny2 = ny * ny;
            var nz2 = nz * nz;
            var nxy = nx * ny;
            var nxz = nx * nz;
            var nyz = ny * nz;
            // The entries follow cos·I + (1 − cos)·n·nᵀ + sin·[n]×, with cos = CosQ² − SinQ²,
            // sin = 2·CosQ·SinQ and n = Direction.
            var q02 = 1 - q0;
            // Homogeneous 4 by 4 form; the translation column stays zero and m[3, 3] is 1.
            var m = new Matrix(4, 4);
            m[0, 0] = q02 * nx2 + q0;
            m[0, 1] = q02 * nxy - q * nz;
            m[0, 2] = q02 * nxz + q * ny;
            m[1, 0] = q02 * nxy + q * nz;
            m[1, 1] = q02 * ny2 + q0;
            m[1, 2] = q02 * nyz - q * nx;
            m[2, 0] = q02 * nxz - q * ny;
            m[2, 1] = q02 * nyz + q * nx;
            m[2, 2] = q02 * nz2 + q0;
            m[3, 3] = 1;
            return m;
        }

        /// <summary>
        /// Вычисление кватерниона, соответствующего матрице поворота
        /// </summary>
        /// <param name="matrix">Матрица поворота</param>
        /// <returns></returns>
        public static Quaternion MatrixToQuaternion(Matrix matrix)
        {
            // Reads only the upper-left 3 by 3, so both 3 by 3 and 4 by 4 matrices are accepted.
            // For 90° about z the trace is 1, which gives (0.7071, 0, 0, 0.7071).
            var t = matrix[0, 0] + matrix[1, 1] + matrix[2, 2];
            var q0 = 0.5 * Math.Sqrt(1 + t);
            var q1 = (matrix[2, 1] - matrix[1, 2]) / (4 * q0);
            var q2 = (matrix[0, 2] - matrix[2, 0]) / (4 * q0);
            var q3 = (matrix[1, 0] - matrix[0, 1]) / (4 * q0);
            // The result is created in the default 3D system.
            return new Quaternion(q0, q1, q2, q3);
        }
        #endregion

        #region Операторы
        /// <summary>
        /// Сумма
        /// </summary>
        /// <param name="q1"></param>
        /// <param name="q2"></param>
        /// <returns></returns>
        public static Quaternion operator +(Quaternion q1, Quaternion q2) =>
            new Quaternion(q1.Lambda0 + q2.Lambda0, q1.Vector + q2.Vector);

        /// <summary>
        /// Разность
        /// </summary>
        /// <param name="q1"></param>
        /// <param name="q2"></param>
        /// <returns></returns>
        public static Quaternion operator -(Quaternion q1, Quaternion q2) =>
            new Quaternion(q1.Lambda0 - q2.Lambda0, q1.Vector - q2.Vector);
        
        /// <summary>
        /// Умножение на число
        /// </summary>
        /// <param name="p"></param>
        /// <param name="q"></param>
        /// <returns></returns>
        public static Quaternion operator *(double p, Quaternion q) => new Quaternion(p * q.Lambda0, p * q.Vector);
        public static Quaternion operator *(Quaternion q, double p) => p * q;
        public static Quaternion operator /(Quaternion q, double p) => (1.0/p)*q;
        /// <summary>
        /// p / q multiplies p by the inverse of q, unlike q / p, which scales q by 1/p.
        /// </summary>
        public static Quaternion operator /(double p, Quaternion q) => p*q.Invers();

        /// <summary>
        /// Умножение кватернионов
        /// </summary>
        /// <param name="q1"></param>
        /// <param name="q2"></param>
        /// <returns></returns>
        public static Quaternion operator *(Quaternion q1, Quaternion q2)
        {
            var lambda0 = q1.Lambda0;
            var lambda0C = q2.Lambda0;
            var vector = q1.Vector;
            var vectorC = q2.Vector;
            // Hamilton product: p0 = a0·b0 − a·b and v = b0·a + a0·b + a × b. Order matters: i·j
            // gives k, while j·i gives −k.
            var p0 = lambda0 * lambda0C - Vector.DotProduct(vector, vectorC);
            var v = lambda0C * vector + lambda0 * vectorC + Vector.Cross(vector, vectorC);
            return new Quaternion(p0, v);
        }

        /// <summary>
        /// Деление кватернионов
        /// </summary>
        /// <param name="q1"></param>
        /// <param name="q2"></param>
        /// <returns></returns>
        public static Quaternion operator /(Quaternion q1, Quaternion q2) => q1 * q2.Invers();

        /// <summary>
        /// Проверка равенства кватернионов
        /// </summary>
        /// <param name="q1"></param>
        /// <param name="q2"></param>
        /// <returns></returns>
        public static bool operator ==(Quaternion q1, Quaternion q2) => (q1 - q2).Norm < 1E-5;
        /// <summary>
        /// Equality is a tolerance test on the Norm of the difference, below 1e-5; a null operand
        /// throws.
        /// </summary>
        public static bool operator !=(Quaternion q1, Quaternion q2) => !(q1 == q2);
        #endregion
    }
}
