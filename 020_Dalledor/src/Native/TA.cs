/*
 * GDI text-alignment flags. LEFT, TOP and NOUPDATECP are 0, so HasFlag cannot detect them.
 */
using System;

namespace Native;

[Flags]
enum TA : uint
{
    NOUPDATECP      = 0,
    UPDATECP        = 1,
    LEFT            = 0,
    RIGHT           = 2,
    CENTER          = 6,
    TOP             = 0,
    BOTTOM          = 8,
    BASELINE        = 24,
    RTLREADING      = 256,
    /// <summary>
    /// 287 = 1 + 6 + 24 + 256, covering every nonzero bit above.
    /// </summary>
    MASK            = 287
}
