/*
 * Slice option bits for coded order and allowing fields or planes.
 */
using System;

namespace Dalledor.FFmpeg {
    [Flags]
    public enum SliceFlags {
        None = 0,
        CodedOrder = 1 << 0,
        AllowField = 1 << 1,
        AllowPlane = 1 << 2,
    }
}
