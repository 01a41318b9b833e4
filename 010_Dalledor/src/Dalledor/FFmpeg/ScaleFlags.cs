/*
 * Bit flags choosing a scaling method, one bit each from 1 (FastBilinear) up to 1024 (Spline).
 */
using System;

namespace Dalledor.FFmpeg {
    [Flags]
    public enum ScaleFlags {
        None = 0,
        FastBilinear = 1 << 0,
        Bilinear = 1 << 1,
        Bicubic = 1 << 2,
        X = 1 << 3,
        Point = 1 << 4,
        Area = 1 << 5,
        BicubicLinear = 1 << 6,
        Gauss = 1 << 7,
        Sinc = 1 << 8,
        Lanczos = 1 << 9,
        Spline = 1 << 10,
    }
}
