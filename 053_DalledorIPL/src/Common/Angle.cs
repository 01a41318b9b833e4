using System;
using System.Runtime.CompilerServices;

namespace Dalledor.IPL.Common
{
    using Math = System.Math;
    /// <summary>
    /// Свойства угла (в радианах).
    /// </summary>
    public static class Angle
    {
        /// <summary>
        /// Угол в радианах.
        /// </summary>
        /// <param name="value">Угол в радианах.</param>
        /// <returns>Угол в радианах.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double InRadians(double value) => value;

        /// <summary>
        /// Угол в градусах.
        /// </summary>
        /// <param name="value">Угол в градусах.</param>
        /// <returns>Угол в радианах.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double InDegrees(double value) => value * Math.PI / 180.0;
    }
}
