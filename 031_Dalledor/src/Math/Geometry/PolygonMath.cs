using Dalledor.Math.Primitives;
using System.Collections.Generic;

namespace Dalledor.Math.Geometry
{
    /// <summary>
    /// Методы для работы с полигонами
    /// </summary>
    public static class PolygonMath
    {
         
        /// <summary>
        /// Получает значение, указывающее, находится ли точка в многоугольнике или нет
        /// </summary>
        /// <param name="polygon">полигон</param>
        /// <param name="point">точка</param>
        public static bool ContainInside(this IReadOnlyList<AlgVector2F> polygon, AlgVector2F point)
        {
            // Requires at least three vertices.
            Verify.Argument.IsTrue(polygon.Count >= 3, "polygon", "A polygon cannot consist of less than three vertices");
            float angles = 0;
            var vlencold = polygon[0] - point;
            var v1temp = vlencold;

            for (int i = 1; i < polygon.Count; i++)
            {
                var v = polygon[i] - point;
                // Angle is negated, so counter-clockwise turns add. A counter-clockwise ring
                // around the point sums to about +2π; reversed vertex order gives about -2π and
                // reads as outside.
                angles += -Vector2FMath.Angle(v1temp, v);
                v1temp = v;
            }
            // Closes the ring from the last vertex back to the first.
            angles += -Vector2FMath.Angle(v1temp, vlencold);
            // The window brackets 2π by about 0.1 to absorb rounding. A point on a vertex yields
            // NaN, which fails both comparisons.
            if (angles >= 6.18318530568947 && angles <= 6.383185308669702) return true;
            return false;
        }

        /// <summary>
        /// Получает значение, указывающее, находится ли точка в многоугольнике или нет
        /// </summary>
        /// <param name="polygon">полигон</param>
        /// <param name="point">точка</param>
        public unsafe static bool ContainInside(AlgVector2F[] polygon, AlgVector2F point)
        {
            Verify.Argument.IsTrue(polygon.Length >= 3, "polygon", "A polygon cannot consist of less than three vertices");
            int length = polygon.Length;
            // Pins the array so the pointer stays valid.
            fixed (AlgVector2F* polygon1 = polygon)
            {
                {
                    return UnsafeContainInside(polygon1, length, point);
                }
            }
        }      
        
        /// <summary>
        /// Получает значение, указывающее, находится ли точка в многоугольнике или нет
        /// </summary>
        /// <param name="polygon">полигон</param>
        /// <param name="point">точка</param>
        public unsafe static bool ContainInside(AlgPoint2F[] polygon, AlgVector2F point)
        {
            Verify.Argument.IsTrue(polygon.Length >= 3, "polygon", "A polygon cannot consist of less than three vertices");

            int length = polygon.Length;
            fixed (AlgPoint2F* polygon1 = polygon)
            {
                {
                    // Assumes AlgPoint2F is two floats in the same order as AlgVector2F.
                    AlgVector2F* polygon2 = (AlgVector2F*)polygon1;
                    return UnsafeContainInside(polygon2, length, point);
                }
            }
        }

        /// <summary>
        /// Получает значение, указывающее, находится ли точка в многоугольнике или нет
        /// </summary>
        /// <param name="polygon">полигон</param>
        /// <param name="polygonLength">размерность полигона</param>
        /// <param name="point">точка</param>
        public unsafe static bool UnsafeContainInside(AlgVector2F* polygon, int polygonLength, AlgVector2F point)
        {
            // No count check: polygon must point to polygonLength readable elements, at least one,
            // since the first is always read.
            float angles = 0;
            var vlencold = *polygon - point;
            var v1temp = vlencold;

            for (int i = 1; i < polygonLength; i++)
            {
                var v = polygon[i] - point;
                angles += -Vector2FMath.Angle(v1temp, v);
                v1temp = v;
            }
            angles += -Vector2FMath.Angle(v1temp, vlencold);
            if (angles >= 6.18318530568947 && angles <= 6.383185308669702) return true;
            return false;
        }
    }
}
