using System;

namespace Dalledor
{
	/// <summary>
	/// Specify how is used a collection or <see cref="Lazy{T}"/> or <see cref="System.Threading.Tasks.Task{TResult}"/> marked with the attribute.
	/// </summary>
	[Flags]
	internal enum CollectionAccessType
	{
		None = 0,
		Read = 1,
		ModifyExistingContent = 2,
		/// <summary>
		/// UpdatedContent includes the ModifyExistingContent bit, so a test for that bit also
		/// matches it.
		/// </summary>
		UpdatedContent = ModifyExistingContent | 4,
	}
}
