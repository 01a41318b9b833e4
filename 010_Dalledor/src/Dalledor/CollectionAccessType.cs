/*
 * Bit flags for how a collection is accessed; UpdatedContent has value 6, which includes the
 * ModifyExistingContent bit.
 */
using System;

namespace Dalledor
{
	[Flags]
	enum CollectionAccessType
	{
		None = 0,
		Read = 1 << 0,
		ModifyExistingContent = 1 << 1,
		UpdatedContent = ModifyExistingContent | 1 << 2
	}
}
