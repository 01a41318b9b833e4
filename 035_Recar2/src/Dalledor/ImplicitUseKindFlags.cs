/*
 * Combinable flags; Default joins Access, Assign and InstantiatedWithFixedConstructorSignature
 * into value 7, leaving out the value-8 flag.
 */
using System;

namespace Dalledor
{
    [Flags]
    internal enum ImplicitUseKindFlags
    {
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        Access = 1,

        Assign = 2,

        InstantiatedWithFixedConstructorSignature = 4,

        InstantiatedNoFixedConstructorSignature = 8,
    }
}
