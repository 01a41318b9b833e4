/*
 * Threading modes as bits; Auto is 0b11, Frame and Slice together.
 */
using System;

namespace Dalledor.FFmpeg {
    [Flags]
    public enum ThreadType {
        None = 0,
        Frame = 1,
        Slice = 2,
        Auto = 0b11,
    }
}
