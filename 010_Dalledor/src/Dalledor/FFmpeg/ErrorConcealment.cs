using System;

namespace Dalledor.FFmpeg {
    /// <summary>
    /// Error concealment strategies: the values of FFmpeg's FF_EC_* (FFmpeg 5.1).
    /// </summary>
    [Flags]
    public enum ErrorConcealment {
        None = 0,
        GuessMotionVectors = 1,
        Deblock = 2,
        FavorInter = 256,
    }
}
