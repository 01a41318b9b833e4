using System;

namespace Dalledor.Video
{
    /// <summary>
    /// Fields of an interlaced frame: the odd rows (the top field), the even rows (the bottom
    /// field), or both. The parts name the same field in more than one way, so the names share its
    /// value.
    /// </summary>
    [Flags]
    public enum FrameField
    {
        None = 0,

        /// <summary>The odd rows, counted from 1: the top field.</summary>
        Odd = 1,
        Top = Odd,
        Upper = Odd,

        /// <summary>The even rows, counted from 1: the bottom field.</summary>
        Even = 2,
        Bottom = Even,
        Lower = Even,

        /// <summary>The whole frame.</summary>
        Both = Odd | Even,
        Full = Both
    }
}
