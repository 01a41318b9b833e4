/*
 * Inlined helpers that bound integer and floating values, either by replacing them with a default
 * or by clamping them to one or both limits.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Recar2.Algorithms
{
    internal static class SolutionExtensions
    {
        /// <summary>
        /// A value outside the range is replaced by defaultValue rather than clamped. For example,
        /// 15 with bounds 0..10 and default 5 returns 5, and the default itself is not
        /// range-checked.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [DebuggerStepThrough]
        public static int GetSafeValueInRange(this int value, int lowerBoundInclusive, int upperBoundInclusive, int defaultValue)
        {
            if (value < lowerBoundInclusive)
            {
                value = defaultValue;
            }
            else if (value > upperBoundInclusive)
            {
                value = defaultValue;
            }
            return value;
        }

        /// <summary>
        /// Clamps the value to the nearest bound: with bounds 0..10, an input of -3 gives 0 and 15
        /// gives 10.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [DebuggerStepThrough]
        public static int GetSafeValueInRange(this int value, int lowerBoundInclusive, int upperBoundInclusive)
        {
            if (value < lowerBoundInclusive)
            {
                value = lowerBoundInclusive;
            }
            else if (value > upperBoundInclusive)
            {
                value = upperBoundInclusive;
            }
            return value;
        }

        /// <summary>
        /// Despite the name, only a lower limit is enforced; 3 with bound 5 gives 5, and 8 stays 8.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [DebuggerStepThrough]
        public static int GetSafeValueUpper(this int value, int lowerBoundInclusive)
        {
            return value >= lowerBoundInclusive ? value : lowerBoundInclusive;
        }

        /// <summary>
        /// Because the comparison uses "&lt;", a NaN value is returned unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [DebuggerStepThrough]
        public static double GetSafeValueUpper(this double value, double lowerBoundInclusive)
        {
            return value < lowerBoundInclusive ? lowerBoundInclusive : value;
        }

        /// <summary>
        /// The float input is widened to double for the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [DebuggerStepThrough]
        public static double GetSafeValueUpper(this float value, float lowerBoundInclusive)
        {
            return value < lowerBoundInclusive ? lowerBoundInclusive : value;
        }
    }
}
