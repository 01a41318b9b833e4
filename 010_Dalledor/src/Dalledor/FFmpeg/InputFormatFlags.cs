using System;

namespace Dalledor.FFmpeg {
    /// <summary>
    /// Input format flags: the values of FFmpeg's AVFMT_* format flags (FFmpeg 5.1).
    /// </summary>
    [Flags]
    public enum InputFormatFlags {
        None = 0,
        NoFile = 0x0001,
        NeedNumber = 0x0002,
        Experimental = 0x0004,
        ShowIDs = 0x0008,
        GenericIndex = 0x0100,
        TimestampDiscontinuities = 0x0200,
        NoBinarySearch = 0x2000,
        NoGenericSearch = 0x4000,
        NoByteSeek = 0x8000,
        SeekToPts = 0x4000000,
    }
}
