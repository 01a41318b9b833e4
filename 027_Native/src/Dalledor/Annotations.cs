/*
 * Internal enums; the three marked Flags pair single bits with combined values built by OR-ing
 * them.
 */
using System;

namespace Dalledor;

internal enum AssertionConditionType : int {
    IS_TRUE = 0,
    IS_FALSE = 1,
    IS_NULL = 2,
    IS_NOT_NULL = 3,
}

[Flags]
internal enum CollectionAccessType : int {
    None = 0,
    Read = 1,
    ModifyExistingContent = 2,
    /// <summary>
    /// 6 is ModifyExistingContent (2) plus bit 4, which has no named member of its own.
    /// </summary>
    UpdatedContent = 6,
}

[Flags]
internal enum ImplicitUseKindFlags : int {
    /// <summary>
    /// 7 is Access | Assign | InstantiatedWithFixedConstructorSignature (1|2|4), so
    /// InstantiatedNoFixedConstructorSignature (8) is not included.
    /// </summary>
    Default = 7,
    Access = 1,
    Assign = 2,
    InstantiatedWithFixedConstructorSignature = 4,
    InstantiatedNoFixedConstructorSignature = 8,
}

[Flags]
internal enum ImplicitUseTargetFlags : int {
    /// <summary>
    /// Default and Itself share value 1, and WithMembers is 3, that is Itself | Members.
    /// </summary>
    Default = 1,
    Itself = 1,
    Members = 2,
    WithInheritors = 4,
    WithMembers = 3,
}
