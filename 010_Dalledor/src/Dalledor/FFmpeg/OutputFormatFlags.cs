/*
 * Bit flags describing traits of an output format, such as needing no file or allowing flush; the
 * bits are sparse, so values like 1024 and 65536 appear.
 */
using System;

namespace Dalledor.FFmpeg {
    [Flags]
    public enum OutputFormatFlags {
        None = 0,
        NoFile = 1 << 0,
        NeedNumber = 1 << 1,
        GlobalHeader = 1 << 6,
        NoTimestamps = 1 << 7,
        VariableFPS = 1 << 10,
        NoDimensions = 1 << 11,
        NoStreams = 1 << 12,
        AllowFlush = 1 << 16,
        NonStrictTimestamps = 1 << 17,
        NegativeTimestamps = 1 << 18,
    }
}
