/*
 * Bit flags; Default (7) combines Access, Assign and fixed-signature instantiation.
 */
using System;

namespace Dalledor;

[Flags]
internal enum ImplicitUseKindFlags
{
    Default = 7,
    Access = 1,
    Assign = 2,
    InstantiatedWithFixedConstructorSignature = 4,
    InstantiatedNoFixedConstructorSignature = 8
}
