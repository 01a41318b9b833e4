/*
 * Bit flags for collection access; UpdatedContent equals 6, so it includes ModifyExistingContent.
 */
namespace Dalledor
{
    using System;

    [Flags]
    internal enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        UpdatedContent = ModifyExistingContent | 4
    }
}
