/*
 * Declares four internal enums. Three are flag sets whose combined members are bitwise unions of
 * their single-bit members.
 */
using System;

namespace Dalledor;

internal enum AssertionConditionType
{
    IS_TRUE = 0,
    IS_FALSE = 1,
    IS_NULL = 2,
    IS_NOT_NULL = 3,
}

[Flags]
internal enum CollectionAccessType
{
    None = 0,
    Read = 1,
    ModifyExistingContent = 2,
    /// <summary>
    /// UpdatedContent equals 6 (2 | 4), so it includes the ModifyExistingContent bit.
    /// </summary>
    UpdatedContent = ModifyExistingContent | 4,
}

[Flags]
internal enum ImplicitUseKindFlags
{
    /// <summary>
    /// Default is declared before the members it combines, but it still evaluates to 7 (1 | 2 | 4).
    /// </summary>
    Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
    Access = 1,
    Assign = 2,
    InstantiatedWithFixedConstructorSignature = 4,
    InstantiatedNoFixedConstructorSignature = 8,
}

[Flags]
internal enum ImplicitUseTargetFlags
{
    Default = Itself,
    Itself = 1,
    Members = 2,
    WithInheritors = 4,
    WithMembers = Itself | Members,
}
