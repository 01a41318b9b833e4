using System;

namespace Dalledor.FFmpeg {
    /// <summary>
    /// Errors met while decoding a frame: the values of FFmpeg's FF_DECODE_ERROR_* (FFmpeg 5.1).
    /// </summary>
    [Flags]
    public enum DecodeErrorFlags {
        None = 0,
        InvalidBitstream = 1,
        MissingReference = 2,
        ConcealmentActive = 4,
        DecodeSlices = 8,
    }
}
