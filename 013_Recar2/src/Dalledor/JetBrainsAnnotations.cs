/*
 * Declares internal enums; the three flag enums contain composite members whose values are bitwise
 * unions of single bits.
 */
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
    /// 6 is ModifyExistingContent (2) plus bit 4, which has no member of its own.
    /// </summary>
    UpdatedContent = 6,
}

[Flags]
internal enum ImplicitUseKindFlags
{
    /// <summary>
    /// 7 is Access, Assign and InstantiatedWithFixedConstructorSignature combined.
    /// </summary>
    Default = 7,
    Access = 1,
    Assign = 2,
    InstantiatedWithFixedConstructorSignature = 4,
    InstantiatedNoFixedConstructorSignature = 8,
}

[Flags]
internal enum ImplicitUseTargetFlags
{
    Default = 1,
    Itself = 1,
    Members = 2,
    WithInheritors = 4,
    /// <summary>
    /// 3 is Itself (1) plus Members (2).
    /// </summary>
    WithMembers = 3,
}
