using System;

namespace Dalledor.FFmpeg {
    /// <summary>
    /// Properties of the stream a decoder reads: the values of FFmpeg's FF_CODEC_PROPERTY_* (FFmpeg 5.1).
    /// </summary>
    [Flags]
    public enum CodecStreamProperties {
        None = 0,
        Lossless = 0x00000001,
        ClosedCaptions = 0x00000002,
        FilmGrain = 0x00000004,
    }
}
