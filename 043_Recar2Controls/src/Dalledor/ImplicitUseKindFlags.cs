/*
 * Bit flags for implicit use; Default is Access, Assign and fixed-signature instantiation (7),
 * without 8.
 */
namespace Dalledor
{
    using System;

    [Flags]
    internal enum ImplicitUseKindFlags
    {
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8
    }
}
