/*
 * Single bit that widens an option search to child objects.
 */
using System;

namespace Dalledor.FFmpeg {
    [Flags]
    public enum OptionSearchFlags {
        None = 0,
        SearchChildren = 1 << 0,
    }
}
