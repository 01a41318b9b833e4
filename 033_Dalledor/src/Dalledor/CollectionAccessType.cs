/*
 * Combinable access flags; UpdatedContent equals 6, which is ModifyExistingContent's bit 2 plus
 * bit 4.
 */
using System;

namespace Dalledor;

[Flags]
internal enum CollectionAccessType
{
    None = 0,
    Read = 1,
    ModifyExistingContent = 2,
    UpdatedContent = ModifyExistingContent | 4
}
