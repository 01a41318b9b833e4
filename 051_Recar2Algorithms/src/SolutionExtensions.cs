/*
 * Bound helpers for ints and floating values as extension methods; each compares against inclusive
 * bounds and returns the value or a replacement. They are marked for inlining and are stepped over
 * by the debugger.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Dalledor;
using Dalledor.Imaging;
using Recar2.Algorithms.UI;

namespace Recar2.Algorithms
{
    internal static class SolutionExtensions
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [DebuggerStepThrough]
        public static int GetSafeValueInRange(this int value, int lowerBoundInclusive, int upperBoundInclusive, int defaultValue)
        {
            // Out-of-range values are replaced, not clamped: 15 in [0, 10] with default 5 gives 5.
            // The default is not checked against the range.
            if (value < lowerBoundInclusive)
                value = defaultValue;
            else if (value > upperBoundInclusive)
                value = defaultValue;
            return value;
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [DebuggerStepThrough]
        public static int GetSafeValueInRange(this int value, int lowerBoundInclusive, int upperBoundInclusive)
        {
            // Clamps: 15 in [0, 10] gives 10, -3 gives 0. The lower check runs first, so with
            // inverted bounds a low value gets the lower bound.
            if (value < lowerBoundInclusive)
                value = lowerBoundInclusive;
            else if (value > upperBoundInclusive)
                value = upperBoundInclusive;
            return value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [DebuggerStepThrough]
        public static int GetSafeValueUpper(this int value, int lowerBoundInclusive)
        {
            // Only a lower limit applies, as Math.Max(value, lowerBoundInclusive) would.
            if (value < lowerBoundInclusive)
                return lowerBoundInclusive;
            return value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [DebuggerStepThrough]
        public static double GetSafeValueUpper(this double value, double lowerBoundInclusive)
        {
            if (value < lowerBoundInclusive)
                return lowerBoundInclusive;
            return value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [DebuggerStepThrough]
        public static double GetSafeValueUpper(this float value, float lowerBoundInclusive)
        {
            // The float result is widened to double on return.
            return value < lowerBoundInclusive ? lowerBoundInclusive : value;
        }
    }
}
