/*
 * Bit flags where UpdatedContent also includes the ModifyExistingContent bit, giving value 6.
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

        UpdatedContent = ModifyExistingContent | 4,
    }
}
