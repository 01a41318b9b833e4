/*
 * Option serialization bits: skip defaults, require an exact flag match.
 */
using System;

namespace Dalledor.FFmpeg {
    [Flags]
    public enum OptionSerializationFlags {
        None = 0,
        SkipDefaults = 1 << 0,
        ExactFlagsMatch = 1 << 1,
    }
}
