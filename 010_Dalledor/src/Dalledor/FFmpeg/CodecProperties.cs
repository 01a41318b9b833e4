using System;

namespace Dalledor.FFmpeg {
    /// <summary>
    /// Codec descriptor properties: the values of FFmpeg's AV_CODEC_PROP_* (FFmpeg 5.1).
    /// </summary>
    [Flags]
    public enum CodecProperties {
        None = 0,
        IntraOnly = 1 << 0,
        Lossy = 1 << 1,
        Lossless = 1 << 2,
        Reorder = 1 << 3,
        BitmapSubtitles = 1 << 16,
        TextSubtitles = 1 << 17,
    }
}
