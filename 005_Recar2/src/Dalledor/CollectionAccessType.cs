#pragma warning disable 1591

namespace Dalledor
{
    /// <summary>
    /// Specify how the collection is accessed via methods.
    /// </summary>
    [System.Flags]
    internal enum CollectionAccessType
    {
        /// <summary>No entity access.</summary>
        None = 0,

        /// <summary>Entity content is read.</summary>
        Read = 1,

        /// <summary>Entity content is modified in existing entities.</summary>
        ModifyExistingContent = 2,

        /// <summary>New content is/can be added in the entity.</summary>
        UpdatedContent = ModifyExistingContent | 4,
    }
}
