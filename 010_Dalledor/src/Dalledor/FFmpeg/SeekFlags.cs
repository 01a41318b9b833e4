/*
 * Combinable seek options: backward, byte, any and frame.
 */
using System;

namespace Dalledor.FFmpeg {
    [Flags]
    public enum SeekFlags {
        None = 0,
        Backward = 1 << 0,
        Byte = 1 << 1,
        Any = 1 << 2,
        Frame = 1 << 3,
    }
}
