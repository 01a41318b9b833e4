using System;

// ReSharper disable InconsistentNaming

namespace Dalledor;

/// <summary>
/// Тип проверяемого условия
/// </summary>
internal enum AssertionConditionType
{
    IS_TRUE = 0,
    IS_FALSE = 1,
    IS_NULL = 2,
    IS_NOT_NULL = 3,
}

/// <summary>
/// Вид доступа к коллекции
/// </summary>
[Flags]
internal enum CollectionAccessType
{
    None = 0,
    Read = 1,
    ModifyExistingContent = 2,
    /// <summary>
    /// Includes the ModifyExistingContent bit, so a check for ModifyExistingContent also matches
    /// UpdatedContent.
    /// </summary>
    UpdatedContent = ModifyExistingContent | 4,
}

/// <summary>
/// Вид неявного использования
/// </summary>
[Flags]
internal enum ImplicitUseKindFlags
{
    /// <summary>
    /// Declared before its parts but still equals Access | Assign |
    /// InstantiatedWithFixedConstructorSignature, value 7.
    /// </summary>
    Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
    Access = 1,
    Assign = 2,
    InstantiatedWithFixedConstructorSignature = 4,
    InstantiatedNoFixedConstructorSignature = 8,
}

/// <summary>
/// Цели неявного использования
/// </summary>
[Flags]
internal enum ImplicitUseTargetFlags
{
    Default = Itself,
    Itself = 1,
    Members = 2,
    WithInheritors = 4,
    /// <summary>
    /// Combines Itself and Members, value 3, so it matches either target.
    /// </summary>
    WithMembers = Itself | Members,
}
