namespace Dalledor;

/// <summary>
/// Specifies what is considered to be used implicitly when marked as 'implicitly used'.
/// </summary>
[Flags]
internal enum ImplicitUseTargetFlags
{
	/// <summary>
	/// Itself is considered used.
	/// </summary>
	Default = Itself,

	/// <summary>
	/// Entity marked with attribute is considered used.
	/// </summary>
	Itself = 1,

	/// <summary>
	/// Members of entity marked with attribute are considered used.
	/// </summary>
	Members = 2,

	/// <summary>
	/// Inherited entities are considered used.
	/// </summary>
	WithInheritors = 4,

	/// <summary>
	/// Entity marked with attribute and all its members considered used.
	/// </summary>
	WithMembers = Itself | Members,
}
