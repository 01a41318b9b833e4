using System;

namespace Dalledor.Video
{
    /// <summary>
    /// Fields of an interlaced frame: the odd rows, the even rows, or both.
    /// </summary>
    [Flags]
    public enum FrameField
    {
        None = 0,
        Odd = 1,
        Even = 2,
        Both = Odd | Even
    }
}
