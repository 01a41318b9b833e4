/*
 * Flags that mirror the AVFMT_FLAG_* bits of a format context. FormatContext's disposal reads
 * CustomIO to leave an IO context it did not open unclosed.
 */
using System;

namespace Dalledor.FFmpeg {
    /// <summary>
    /// Format context flags: the values of FFmpeg's AVFMT_FLAG_* (FFmpeg 5.1).
    /// </summary>
    [Flags]
    public enum FormatContextFlags {
        None = 0,
        GeneratePts = 0x0001,
        IgnoreIndex = 0x0002,
        NonBlock = 0x0004,
        IgnoreDts = 0x0008,
        NoFillIn = 0x0010,
        NoParse = 0x0020,
        NoBuffer = 0x0040,
        CustomIO = 0x0080,
        DiscardCorrupt = 0x0100,
        FlushPackets = 0x0200,
        BitExact = 0x0400,
        /// <summary>
        /// The values jump from 0x0400 to 0x10000; the bits between have no member here.
        /// </summary>
        SortDts = 0x10000,
        PrivateOptions = 0x20000,
        FastSeek = 0x80000,
        Shortest = 0x100000,
        AutoBitStreamFilter = 0x200000,
    }
}
