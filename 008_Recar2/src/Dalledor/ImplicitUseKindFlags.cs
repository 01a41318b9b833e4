using System;
using System.Diagnostics.CodeAnalysis;

namespace Dalledor;

/// <summary>
///     Specify which usage of annotated symbol marks it as used implicitly.
/// </summary>
[Flags]
[SuppressMessage("ReSharper", "InconsistentNaming", Justification = "See JetBrains GitHub.")]
internal enum ImplicitUseKindFlags
{
    /// <summary>
    ///     Access, assignment and instantiation with fixed constructor signature.
    /// </summary>
    Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

    /// <summary>
    ///     Indicates implicit access to symbol (no matter read or write).
    /// </summary>
    Access = 0b0001,

    /// <summary>
    ///     Indicates implicit write access to symbol.
    /// </summary>
    Assign = 0b0010,

    /// <summary>
    ///     Indicates implicit instantiation of a type with fixed constructor signature.
    /// </summary>
    InstantiatedWithFixedConstructorSignature = 0b0100,

    /// <summary>
    ///     Indicates implicit instantiation of a type.
    /// </summary>
    InstantiatedNoFixedConstructorSignature = 0b1000
}
