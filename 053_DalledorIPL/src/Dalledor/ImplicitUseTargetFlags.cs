/*
 * Default equals Itself, and WithMembers, 0x3, combines Itself with Members; WithInheritors stays
 * separate.
 */
using System;

namespace Dalledor
{
    [Flags]
    internal enum ImplicitUseTargetFlags
    {
        Default = 0x1,
        Itself = 0x1,
        Members = 0x2,
        WithInheritors = 0x4,
        WithMembers = 0x3
    }
}
