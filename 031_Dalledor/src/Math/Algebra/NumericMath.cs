/*
 * Converts fractions in the range 0 to 1 into percentages in the range 0 to 100 and back, and
 * converts between degrees and radians. Each percent conversion passes its argument to
 * Verify.Argument.IsInRange before scaling by 100.
 */
using System.Runtime.CompilerServices;

namespace Dalledor.Math.Algebra
{
    public static class NumericMath
    {
        #region ToPercent

        /// <summary>
        /// Возвращает текущее значение в процентах
        /// </summary>
        public static decimal ToPercent(this double value)
        {
            Verify.Argument.IsInRange(0d, value, 1d, "value");

            // Example: 0.25 becomes 25. The product is computed in double before the cast to
            // decimal.
            return (decimal)(100 * value);
        }

        /// <summary>
        /// Возвращает текущее значение в процентах
        /// </summary>
        public static decimal ToPercent(this float value)
        {
            // The float is widened to double so that the same double bounds apply as in the double
            // overload.
            Verify.Argument.IsInRange(0d, (double)value, 1d, "value");

            return (decimal)(100d * value);
        }
        #endregion

        #region FromPercent

        /// <summary>
        /// Возвращает процент от 0.0 до 1.0
        /// </summary>
        public static float FromPercent(this decimal value)
        {
            Verify.Argument.IsInRange(0.0m, value, 100.0m, "value");

            // Example: 50 becomes 0.5. The division is done in decimal and then narrowed to float.
            return (float)(value / 100.0m);
        }
        #endregion

        /// <summary>
        /// Computed in double with System.Math.PI and then narrowed, so 180 gives about 3.14159.
        /// </summary>
        public static float DegreeToRadian(this float degree) => (float)(degree * System.Math.PI / 180);

        public static float RadianToDegree(this float radian) => (float)(radian * 180 / System.Math.PI);
    }
}
