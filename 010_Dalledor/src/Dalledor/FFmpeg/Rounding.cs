/*
 * Rounding modes whose values overlap: Up is 3 (1 | 2), so Up.HasFlag(Down) and
 * Up.HasFlag(Infinity) are both true; compare exact values instead.
 */
using System;

namespace Dalledor.FFmpeg {
    [Flags]
    public enum Rounding {
        Infinity = 1 << 0,
        Down = 1 << 1,
        NearInfinity = 1 << 0 | 1 << 2,
        Up = 1 << 0 | 1 << 1,
        Zero = 0,
        /// <summary>
        /// A separate bit that can be OR-ed onto any mode above.
        /// </summary>
        PassMinMax = 1 << 13,
    }
}
