using System.Runtime.CompilerServices;
using Dalledor.Primitives;

namespace Dalledor.IPL
{
    #region CS.

    /// <summary>
    ///     Предоставляет матричное представление перспективной трансформации.
    /// </summary>
    internal sealed class PerspectiveTransformDefinition
    {
        /// <summary>
        /// These are the coefficients of a projective map whose bottom-right term is fixed at 1.
        /// </summary>
        public readonly float a11;
        public readonly float a12;
        public readonly float a13;
        public readonly float a21;
        public readonly float a22;
        public readonly float a23;
        public readonly float a31;
        public readonly float a32;

        #region Static methods.

        /// <summary>
        ///     Создает матрицу вертикальной трансформации.
        /// </summary>
        /// <param name="xmax">Ширина.</param>
        /// <param name="ymax">Высота.</param>
        /// <param name="vp">Параметр вертикальной перспективы (0.0; 2.0]</param>
        public static PerspectiveTransformDefinition Vertical(float xmax, float ymax, float vp)
        {
            // For vp of 1 or less, the bottom row stays in place and the top row shrinks by vp,
            // centered. For example, with vp 0.5 and xmax 100, the top spans 25 to 75 and the
            // bottom spans 0 to 100.
            if (vp <= 1)
            {
                return new PerspectiveTransformDefinition(vp, -(xmax - vp * xmax) / (2 * ymax), -xmax * (vp - 1) / 2, 0, vp, 0, 0, (vp - 1) / ymax);
            }
            else
            {
                // For vp above 1, the top row stretches from 0 to vp * xmax and the bottom row
                // shifts to the middle. For example, with vp 1.5 and xmax 100, the top spans 0 to
                // 150 and the bottom spans 25 to 125.
                return new PerspectiveTransformDefinition(vp, -(-xmax * vp * vp + xmax * vp) / (2 * ymax), 0, 0, vp, 0, 0, (vp - 1) / ymax);
            }
        }

        /// <summary>
        ///     Создает инвертированную матрицу вертикальной трансформации.
        /// </summary>
        /// <param name="xmax">Ширина.</param>
        /// <param name="ymax">Высота.</param>
        public static PerspectiveTransformDefinition VerticalInverse(float xmax, float ymax, float vp)
        {
            // Maps output coordinates back to input coordinates. Every branch divides by vp, so vp
            // must not be zero.
            if (vp <= 1)
            {
                return new PerspectiveTransformDefinition(1 / vp, (xmax - vp * xmax) / (2 * vp * ymax), (xmax * (vp - 1)) / (2 * vp), 0, 1 / vp, 0, 0, -(vp - 1) / (vp * ymax));
            }
            else
            {
                return new PerspectiveTransformDefinition(1 / vp, -(xmax * (vp - 1)) / (2 * vp * ymax), 0, 0, 1 / vp, 0, 0, -(vp - 1) / (vp * ymax));
            }
        }

        /// <summary>
        ///     Создает матрицу горизонтальной трансформации.
        /// </summary>
        /// <param name="xmax">Ширина.</param>
        /// <param name="ymax">Высота.</param>
        /// <param name="hp">Параметр горизонтальной перспективы (0.0; 2.0]</param>
        public static PerspectiveTransformDefinition Horizontal(float xmax, float ymax, float hp)
        {
            // Applies the same scheme along the other axis, with hp in place of vp. It divides by
            // hp and xmax.
            if (hp <= 1)
            {
                return new PerspectiveTransformDefinition(1 / hp, 0, 0, -(ymax * (hp - 1)) / (2 * hp * xmax), 1, 0, -(hp - 1) / (hp * xmax), 0);
            }
            else
            {
                return new PerspectiveTransformDefinition(1 / hp, 0, 0, -(ymax * (hp - 1)) / (2 * xmax), 1, ymax * (hp - 1) / 2, -(hp - 1) / (hp * xmax), 0);
            }
        }

        /// <summary>
        ///     Создает инвертированную матрицу горизонтальной трансформации. Отвечает за расчет координат дестинации.
        /// </summary>
        /// <param name="xmax">Ширина.</param>
        /// <param name="ymax">Высота.</param>
        /// <param name="hp">Параметр горизонтальной перспективы (0.0; 2.0]</param>
        public static PerspectiveTransformDefinition HorizontalInverse(float xmax, float ymax, float hp)
        {
            if (hp <= 1)
            {
                return new PerspectiveTransformDefinition(hp, 0, 0, (ymax * (hp - 1)) / (2 * xmax), 1, 0, (hp - 1) / xmax, 0);
            }
            else
            {
                return new PerspectiveTransformDefinition(hp, 0, 0, (ymax * (hp - 1)) / (2 * xmax), 1, -(ymax * (hp - 1)) / 2, (hp - 1) / xmax, 0);
            }
        }

        #endregion

        #region Public methods.

        /// <summary>
        ///     Преобразует координаты точки.
        /// </summary>
        /// <param name="point">Точка.</param>
        /// <param name="dx">Смещение по X</param>
        /// <param name="dy">Смещение по Y</param>
        /// <returns>Преобразованная точка.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public PointF Transform(PointF point, float dx = 0, float dy = 0)
        {
            // The point is shifted by (dx, dy) before the map is applied and shifted back
            // afterwards, so the map acts about that origin.
            float x = point.X - dx;
            float y = point.Y - dy;

            // z is the projective divisor. Points where z is zero have no finite image.
            float z = a31 * x + a32 * y + 1;
            return new PointF(dx + (a11 * x + a12 * y + a13) / z, dy + (a21 * x + a22 * y + a23) / z);
        }

        /// <summary>
        ///     Преобразует координаты точки.
        /// </summary>
        /// <param name="point">Точка.</param>
        /// <param name="dx">Смещение по X</param>
        /// <param name="dy">Смещение по Y</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public unsafe void Transform(PointF* point, float dx = 0, float dy = 0)
        {
            // Same computation as the overload above, but it overwrites the point in place.
            float x = point->X - dx;
            float y = point->Y - dy;

            float z = a31 * x + a32 * y + 1;
            *point = new PointF(dx + (a11 * x + a12 * y + a13) / z, dy + (a21 * x + a22 * y + a23) / z);
        }

        #endregion

        /// <summary>
        /// Unset coefficients default to 0, so a default instance maps every point to the origin.
        /// </summary>
        public PerspectiveTransformDefinition(float a11 = 0, float a12 = 0, float a13 = 0, float a21 = 0, float a22 = 0, float a23 = 0, float a31 = 0, float a32 = 0)
        {
            this.a11 = a11;
            this.a12 = a12;
            this.a13 = a13;
            this.a21 = a21;
            this.a22 = a22;
            this.a23 = a23;
            this.a31 = a31;
            this.a32 = a32;
        }
    }

    #endregion
}
