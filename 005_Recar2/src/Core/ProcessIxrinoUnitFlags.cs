/*
 * Bit flags for a process unit; None is zero, DenormalizeToCyrillic 0x2.
 */
using System;

namespace Recar2.Core
{
    [Flags]
    internal enum ProcessIxrinoUnitFlags
    {
        None = 0,

        DenormalizeToCyrillic = 0x2,
    }
}
