// Values of FFmpeg 5.1's macros that the wrapper uses (libavutil/avutil.h, libavutil/dict.h,
// libavcodec/packet.h).

// ReSharper disable InconsistentNaming
#pragma warning disable 1591

namespace FFmpeg
{
    internal static class ffmpeg
    {
        public const long AV_NOPTS_VALUE = unchecked((long)0x8000000000000000UL);
        public const int AV_TIME_BASE = 1000000;
        public const int AV_PKT_FLAG_KEY = 0x0001;
    }

    internal static partial class lib
    {
        public const int AV_DICT_MATCH_CASE = 1;
        public const int AV_DICT_DONT_OVERWRITE = 16;
    }
}
