/*
 * Bit flags for use targets; Default equals Itself (1) and WithMembers equals 3.
 */
namespace Dalledor
{
    using System;

    [Flags]
    internal enum ImplicitUseTargetFlags
    {
        Default = Itself,
        Itself = 1,
        Members = 2,
        WithMembers = Itself | Members,
        WithInheritors = 4
    }
}
