using System;
using System.Diagnostics.CodeAnalysis;

namespace Dalledor;

/// <summary>
///     Specify what is considered to be used implicitly when marked
///     with <see cref="MeansImplicitUseAttribute" /> or <see cref="UsedImplicitlyAttribute" />.
/// </summary>
[Flags]
[SuppressMessage("ReSharper", "InconsistentNaming", Justification = "See JetBrains GitHub.")]
internal enum ImplicitUseTargetFlags
{
    /// <summary>
    ///     Entity marked with attribute is considered used.
    /// </summary>
    Default = Itself,

    /// <summary>
    ///     Entity marked with attribute is considered used.
    /// </summary>
    Itself = 0b0001,

    /// <summary>
    ///     Members of entity marked with attribute are considered used.
    /// </summary>
    Members = 0b0010,

    /// <summary>
    ///     Inherited entities are considered used.
    /// </summary>
    WithInheritors = 0b0100,

    /// <summary>
    ///     Entity marked with attribute and all its members considered used.
    /// </summary>
    WithMembers = Itself | Members
}
