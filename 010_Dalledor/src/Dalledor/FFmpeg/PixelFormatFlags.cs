/*
 * Bit flags describing a pixel format's layout and traits, such as planar, RGB or alpha.
 */
using System;

namespace Dalledor.FFmpeg {
    [Flags]
    public enum PixelFormatFlags {
        None = 0,
        BigEndian = 1 << 0,
        HasPallette = 1 << 1,
        BitStream = 1 << 2,
        HardwareAccelerated = 1 << 3,
        Planar = 1 << 4,
        RGB = 1 << 5,
        /// <summary>
        /// Bit 6 is skipped, so this value is 128.
        /// </summary>
        HasAlphaChannel = 1 << 7,
        Bayer = 1 << 8,
        Float = 1 << 9,
    }
}
