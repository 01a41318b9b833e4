/*
 * Bit flags selecting workarounds, combinable with bitwise OR.
 */
using System;

namespace Dalledor.FFmpeg {
    [Flags]
    public enum Workarounds {
        None = 0,
        Autodetect = 1 << 0,
        /// <summary>
        /// Bit 1 is unused, so this value is 4, and the values after it reach 32768 with IEDGE.
        /// </summary>
        XVID_ILACE = 1 << 2,
        UMP4 = 1 << 3,
        NoPadding = 1 << 4,
        AMV = 1 << 5,
        QPELChroma = 1 << 6,
        StdQPEL = 1 << 7,
        Chroma2 = 1 << 8,
        DirectBlocksize = 1 << 9,
        EDGE = 1 << 10,
        HPELChroma = 1 << 11,
        DCClip = 1 << 12,
        MS = 1 << 13,
        Truncated = 1 << 14,
        IEDGE = 1 << 15,
    }
}
