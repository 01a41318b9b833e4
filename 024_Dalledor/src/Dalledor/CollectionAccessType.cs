/*
 * Bit flags; UpdatedContent (6) also carries ModifyExistingContent's bit (2).
 */
using System;

namespace Dalledor;

[Flags]
internal enum CollectionAccessType
{
    None = 0,
    Read = 1,
    ModifyExistingContent = 2,
    UpdatedContent = 6
}
