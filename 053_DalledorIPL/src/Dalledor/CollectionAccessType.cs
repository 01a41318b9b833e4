/*
 * Flags for collection access; UpdatedContent, 6, holds ModifyExistingContent's bit 2 plus bit 4.
 */
using System;

namespace Dalledor
{
    [Flags]
    internal enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        UpdatedContent = 6
    }
}
