/*
 * Stereo 3D option bits; Invert is the only one besides None.
 */
using System;

namespace Dalledor.FFmpeg {
    [Flags]
    public enum Stereo3DFlags {
        None = 0,
        Invert = 1 << 0,
    }
}
