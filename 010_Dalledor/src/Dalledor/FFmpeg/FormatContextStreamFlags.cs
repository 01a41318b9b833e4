using System;

namespace Dalledor.FFmpeg {
    /// <summary>
    /// Stream information flags of a format context: the values of FFmpeg's AVFMTCTX_* (FFmpeg 5.1).
    /// </summary>
    [Flags]
    public enum FormatContextStreamFlags {
        None = 0,
        NoHeader = 0x0001,
        Unseekable = 0x0002,
    }
}
