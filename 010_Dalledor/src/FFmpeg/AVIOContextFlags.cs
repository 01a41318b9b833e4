// FFmpeg 5.1's AVIO_FLAG_* values (libavformat/avio.h), the flags avio_open2 takes.

// ReSharper disable InconsistentNaming
#pragma warning disable 1591

namespace FFmpeg
{
    [System.Flags]
    internal enum AVIOContextFlags
    {
        AVIO_FLAG_READ = 1,
        AVIO_FLAG_WRITE = 2,
        AVIO_FLAG_READ_WRITE = 3,
        AVIO_FLAG_NONBLOCK = 8,
        AVIO_FLAG_DIRECT = 0x8000,
    }
}
