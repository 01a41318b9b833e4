using System;

namespace Dalledor
{
	/// <summary>
	/// Indicates how method, constructor invocation, or property access
	/// over collection type affects the contents of the collection.
	/// </summary>
	[Flags]

#if DALLEDOR_FRAMEWORK
	public
#else
	internal
#endif
		enum CollectionAccessType
	{

		/// <summary>
		/// Method does not use or modify content of the collection.
		/// </summary>
		None = 0,
		/// <summary>
		/// Method only reads content of the collection but does not modify it.
		/// </summary>
		Read = 1,
		/// <summary>
		/// Method can change content of the collection but does not add new elements.
		/// </summary>
		ModifyExistingContent = 2,

		/// <summary>
		/// Method can add new elements to the collection.
		/// </summary>
		UpdatedContent = ModifyExistingContent | 4
	}
}
