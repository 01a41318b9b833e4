namespace Dalledor;

/// <summary>
/// Specifies the kind of using of the symbol when symbol is marked as 'implicitly used'.
/// </summary>
[Flags]
internal enum ImplicitUseKindFlags
{
	/// <summary>
	/// Implicit access, assignment and instantiation with fixed constructor signature.
	/// </summary>
	Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

	/// <summary>
	/// Indicates implicit access to the symbol.
	/// </summary>
	Access = 1,

	/// <summary>
	/// Indicates implicit assignment to the symbol.
	/// </summary>
	Assign = 2,

	/// <summary>
	/// Indicates implicit instantiation of a type with fixed constructor signature.
	/// That means any unused parameterless constructor is considered used
	/// (required to be able to instantiate type with tools like IOC Container).
	/// </summary>
	InstantiatedWithFixedConstructorSignature = 4,

	/// <summary>
	/// Indicates implicit instantiation of a type.
	/// </summary>
	InstantiatedNoFixedConstructorSignature = 8,
}
