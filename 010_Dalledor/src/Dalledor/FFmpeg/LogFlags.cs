/*
 * Logging option bits: skip repeated messages, print the level.
 */
using System;

namespace Dalledor.FFmpeg {
    [Flags]
    public enum LogFlags {
        None = 0,
        SkipRepeated = 1 << 0,
        PrintLevel = 1 << 1,
    }
}
