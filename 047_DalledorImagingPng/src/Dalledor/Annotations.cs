/*
 * Defines internal enums: one listing assertion conditions, and three bit-flag sets whose
 * composite members are bitwise unions of single bits.
 */
using System;

namespace Dalledor;

internal enum AssertionConditionType : int
{
    IS_TRUE = 0,
    IS_FALSE = 1,
    IS_NULL = 2,
    IS_NOT_NULL = 3,
}

[Flags]
internal enum CollectionAccessType : int
{
    None = 0,
    Read = 1,
    ModifyExistingContent = 2,
    /// <summary>
    /// Has value 6 (2|4), so any test for the ModifyExistingContent bit also matches it.
    /// </summary>
    UpdatedContent = ModifyExistingContent | 4,
}

[Flags]
internal enum ImplicitUseKindFlags : int
{
    Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
    Access = 1,
    Assign = 2,
    InstantiatedWithFixedConstructorSignature = 4,
    InstantiatedNoFixedConstructorSignature = 8,
}

[Flags]
internal enum ImplicitUseTargetFlags : int
{
    Default = Itself,
    Itself = 1,
    Members = 2,
    WithInheritors = 4,
    WithMembers = Itself | Members,
}
