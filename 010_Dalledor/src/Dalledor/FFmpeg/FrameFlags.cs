using System;

namespace Dalledor.FFmpeg {
    /// <summary>
    /// Frame flags: the values of FFmpeg's AV_FRAME_FLAG_* (FFmpeg 5.1).
    /// </summary>
    [Flags]
    public enum FrameFlags {
        None = 0,
        Corrupt = 1 << 0,
        Discard = 1 << 2,
    }
}
