using System;
using System.Diagnostics.CodeAnalysis;

namespace Dalledor;

/// <summary>
///     Describes behavior of the collection,
/// </summary>
[Flags]
[SuppressMessage("ReSharper", "InconsistentNaming", Justification = "See JetBrains GitHub.")]
internal enum CollectionAccessType
{
    /// <summary>
    ///     No additional actions
    /// </summary>
    None = 0b0,

    /// <summary>
    ///     Indicates that target collection is used for reading (e.g. element access usage).
    /// </summary>
    Read = 0b1,

    /// <summary>
    ///     Indicates that target collection is used for adding/removing elements to their content.
    /// </summary>
    ModifyExistingContent = 0b10,

    /// <summary>
    ///     Indicates that target collection is used for additional modifications removing/adding its content.
    /// </summary>
    UpdatedContent = ModifyExistingContent | 0b100
}
