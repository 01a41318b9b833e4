/*
 * Combinable target flags; Default is Itself (1), and WithMembers joins Itself and Members into 3.
 */
using System;

namespace Dalledor
{
    [Flags]
    internal enum ImplicitUseTargetFlags
    {
        Default = Itself,

        Itself = 1,

        Members = 2,

        WithInheritors = 4,

        WithMembers = Itself | Members
    }
}
