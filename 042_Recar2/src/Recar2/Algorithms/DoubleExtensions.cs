/*
 * Tolerance comparison for doubles that is true only when the absolute difference is strictly
 * below epsilon.
 */
using System;

namespace Recar2.Algorithms
{
    public static class DoubleExtensions
    {
#pragma warning disable IDE1006 // Naming Styles
        public static bool AlmostEqual(this double val1, double val2, double epsilon) =>
            Math.Abs(val1 - val2) < epsilon;
#pragma warning restore IDE1006 // Naming Styles
    }
}
