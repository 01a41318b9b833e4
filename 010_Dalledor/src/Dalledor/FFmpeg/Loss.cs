/*
 * Bit set of kinds of loss, such as resolution, depth or alpha, combinable with bitwise OR; None
 * is 0.
 */
using System;

namespace Dalledor.FFmpeg {
    [Flags]
    public enum Loss {
        None = 0,
        Resolution = 1 << 0,
        Depth = 1 << 1,
        ColorSpace = 1 << 2,
        Alpha = 1 << 3,
        ColorQuantization = 1 << 4,
        Chroma = 1 << 5,
    }
}
