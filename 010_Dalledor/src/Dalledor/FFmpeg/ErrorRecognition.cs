using System;

namespace Dalledor.FFmpeg {
    /// <summary>
    /// Error recognition flags: the values of FFmpeg's AV_EF_* (FFmpeg 5.1).
    /// </summary>
    [Flags]
    public enum ErrorRecognition {
        None = 0,
        CrcCheck = 1 << 0,
        Bitstream = 1 << 1,
        Buffer = 1 << 2,
        Explode = 1 << 3,
        IgnoreError = 1 << 15,
        Careful = 1 << 16,
        Compliant = 1 << 17,
        Aggressive = 1 << 18,
    }
}
