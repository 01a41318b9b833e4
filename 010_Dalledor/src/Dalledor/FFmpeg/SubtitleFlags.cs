/*
 * Subtitle option bits; Forced is the only one besides None.
 */
using System;

namespace Dalledor.FFmpeg {
    [Flags]
    public enum SubtitleFlags {
        None = 0,
        Forced = 1 << 0,
    }
}
