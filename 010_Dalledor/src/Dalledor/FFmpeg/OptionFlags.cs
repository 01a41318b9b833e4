/*
 * Bit flags describing where an option applies and how it behaves; several can be set together.
 */
using System;

namespace Dalledor.FFmpeg {
    [Flags]
    public enum OptionFlags {
        None = 0,
        EncodingParameter = 1 << 0,
        DecodingParameter = 1 << 1,
        /// <summary>
        /// Bit 2 is skipped, so AudioParameter is 8, not 4.
        /// </summary>
        AudioParameter = 1 << 3,
        VideoParameter = 1 << 4,
        SubtitleParameter = 1 << 5,
        Export = 1 << 6,
        ReadOnly = 1 << 7,
        BitStreamFilterParameter = 1 << 8,
        RuntimeParameter = 1 << 15,
        FilteringParameter = 1 << 16,

        Deprecated = 1 << 17,
        ChildConstants = 1 << 18,
    }
}
