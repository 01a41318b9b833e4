using Dalledor.Math.Primitives;
using System;
using System.Runtime.CompilerServices;

namespace Dalledor.Math.Geometry
{
    using Math = System.Math;
    /// <summary>
    /// Методы работы векторов
    /// </summary>
    public static class Vector2FMath
    {
        /// <summary>
        /// Получает квадрат длины вектора
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float SquareOfLength(this AlgVector2F vector)
        {
            // Squares are taken in double via Math.Pow before the single narrowing to float.
            return (float)(System.Math.Pow(vector.X, 2) + System.Math.Pow(vector.Y, 2));
        }

        /// <summary>
        /// Получает длину вектора
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float Length(this AlgVector2F vector)
        {
            return (float)System.Math.Sqrt(vector.SquareOfLength());
        }

        /// <summary>
        /// Нормализует вектор
        /// <param name="vector">Вектор</param>
        /// <param name="normalizeValue">Значение нормализации</param>
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static AlgVector2F Normalize(this AlgVector2F vector, float normalizeValue = 1)
        {
            // A zero vector divides by zero and gives NaN components. Example: (3,4) with
            // normalizeValue 10 gives (6,8).
            var length = normalizeValue / vector.Length();
            return new AlgVector2F(vector.X * length, vector.Y * length);
        }
        /// <summary>
        /// Получение скалярного произведения векторов
        /// </summary>
        /// <param name="vector1">Вектор AB</param>
        /// <param name="vector2">Вектор BC</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float ScalarProduct(this AlgVector2F vector1, AlgVector2F vector2)
            => vector1.X * vector2.X + vector1.Y * vector2.Y;

        /// <summary>
        /// Косинус между векторами
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float CosA(this AlgVector2F vector1, AlgVector2F vector2)
            => vector1.ScalarProduct(vector2) / (vector1.Length() * vector2.Length());

        /// <summary>
        /// Получает для 2d векторов z-компоненту векторного произведения
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float zCross(this AlgVector2F vector1, AlgVector2F vector2)
            => vector1.X * vector2.Y - vector1.Y * vector2.X;

        /// <summary>
        /// Получает угол между векторами
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float Angle(this AlgVector2F vector1, AlgVector2F vector2)
        {
            // A zero-length vector makes CosA NaN, and rounding can push it just past ±1; in both
            // cases Math.Acos returns NaN.
            var result = (float)System.Math.Acos(vector1.CosA(vector2));
            // Result lies in [-π, π] and is negative when vector2 is counter-clockwise from
            // vector1: (1,0) to (0,1) gives -π/2.
            if (vector1.zCross(vector2) > 0) return -result;
            return result;
        }
    }
}
