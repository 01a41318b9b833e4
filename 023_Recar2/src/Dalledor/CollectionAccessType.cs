namespace Dalledor;

/// <summary>
/// Specify how a method uses the contents of a collection it has access to.
/// </summary>
[Flags]
internal enum CollectionAccessType
{
	/// <summary>
	/// Contents of the collection are neither read nor modified.
	/// </summary>
	None = 0,

	/// <summary>
	/// Value is used for reading, which can be implicit e.g. by being output to
	/// log or passed to a method.
	/// </summary>
	Read = 1,

	/// <summary>
	/// Value is used to modify contents of a collection (e.g. put something in
	/// it or get an element removed from it), including cases where
	/// the collection is also passed along to something else.
	/// </summary>
	ModifyExistingContent = 2,

	/// <summary>
	/// Contents of the collection are modified and new elements may be added.
	/// </summary>
	UpdatedContent = ModifyExistingContent | 4,
}
