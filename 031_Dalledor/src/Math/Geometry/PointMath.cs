using Dalledor.Math.Primitives;
using System;
using System.Runtime.CompilerServices;

namespace Dalledor.Math.Geometry
{
    /// <summary>
    /// SquaredDistance skips the square root, so it ranks distances the same way as DistanceTo at
    /// lower cost.
    /// </summary>
    public static class PointMath
    {
        /// <summary>
        /// Возвращает квадрат расстояния между двумя точками
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float SquaredDistance(this AlgVector2F point1, AlgVector2F point2)
            => (point2 - point1).SquareOfLength();

        /// <summary>
        /// Возвращает расстояние между двумя точками
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float DistanceTo(this AlgVector2F point1, AlgVector2F point2)
            => (float)System.Math.Sqrt(point1.SquaredDistance(point2));

        /// <summary>
        /// Возвращает координаты точки относительно новой оси координат
        /// </summary>
        /// <param name="point">точка для вращения</param>
        /// <param name="angle">угол поворота</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static AlgVector2F Rotate(this AlgVector2F point, float angle)
        {
            AlgVector2F result = AlgVector2F.Empty;

            // Angle is taken in radians; products are computed in double and narrowed to float
            // once per coordinate.
            var c = System.Math.Cos(angle);
            var s = System.Math.Sin(angle);

            result.Value1 = (float)(point.X * c + point.Y * s);
            result.Value2 = (float)(point.Y * c - point.X * s);

            return result;
        }

        /// <summary>
        /// Возвращает координаты точки относительно новой оси координат
        /// </summary>
        /// <param name="point">точка для вращения</param>
        /// <param name="angle">угол поворота</param>
        /// <param name="center">центр вращения</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static AlgVector2F RotateAroundCenter(this AlgVector2F point, float angle, AlgVector2F center)
        {
            var result = AlgVector2F.Empty;

            var cos = System.Math.Cos(angle);
            var sin = System.Math.Sin(angle);

            // A positive angle turns counter-clockwise about center: point (2,1), center (1,1),
            // angle π/2 gives about (1,2).
            result.X = (float)(center.X + (point.X - center.X) * cos - (point.Y - center.Y) * sin);
            result.Y = (float)(center.Y + (point.Y - center.Y) * cos + (point.X - center.X) * sin);

            return result;
        }
    }
}
