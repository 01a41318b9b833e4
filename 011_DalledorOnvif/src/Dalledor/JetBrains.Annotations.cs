using System;

namespace Dalledor;


/// <summary>
/// Describes the condition type for 'assertion method'.
/// </summary>
internal enum AssertionConditionType
{
    /// <summary>
    /// Corresponding parameter value is a constant <c>true</c> on the method exit.
    /// </summary>
    IS_TRUE = 0,

    /// <summary>
    /// Corresponding parameter value is a constant <c>false</c> on the method exit.
    /// </summary>
    IS_FALSE = 1,

    /// <summary>
    /// Corresponding parameter value is a constant <c>null</c> on the method exit.
    /// </summary>
    IS_NULL = 2,

    /// <summary>
    /// Corresponding parameter value is not a constant <c>null</c> on the method exit.
    /// </summary>
    IS_NOT_NULL = 3,
}


/// <summary>
/// Describes the access type for a collection being indexed.
/// </summary>
[Flags]
internal enum CollectionAccessType
{
    None = 0,

    Read = 1,

    ModifyExistingContent = 2,
    /// <summary>
    /// UpdatedContent has the value 6, so it also sets the ModifyExistingContent bit and a flag
    /// test for ModifyExistingContent matches it.
    /// </summary>
    UpdatedContent = 4 | ModifyExistingContent,
}


/// <summary>
/// Describes various use-case scenarios of implicit usage.
/// </summary>
[Flags]
internal enum ImplicitUseKindFlags
{
    /// <summary>
    /// Default combines bits 1, 2 and 4 into the value 7; InstantiatedNoFixedConstructorSignature
    /// (8) is not part of it.
    /// </summary>
    Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

    Access = 1,
    Assign = 2,
    InstantiatedWithFixedConstructorSignature = 4,
    InstantiatedNoFixedConstructorSignature = 8,
}


/// <summary>
/// Specify what is considered to be used implicitly, together with <see cref="ImplicitUseKindFlags"/>.
/// </summary>
[Flags]
internal enum ImplicitUseTargetFlags
{
    /// <summary>
    /// Default and Itself share the value 1, so they are the same value.
    /// </summary>
    Default = Itself,

    /// <summary>
    /// Entity marked with attribute is considered used.
    /// </summary>
    Itself = 1,

    /// <summary>
    /// Members of entity marked with attribute are considered used.
    /// </summary>
    Members = 2,

    /// <summary>
    /// Inheritors of entity marked with attribute are considered used.
    /// </summary>
    WithInheritors = 4,

    /// <summary>
    /// WithMembers equals 3, that is Itself plus Members, without WithInheritors.
    /// </summary>
    WithMembers = Itself | Members,
}
