using System;

namespace Dalledor;

/// <summary>
/// Describes sign inversion in assertion conditions
/// </summary>
enum AssertionConditionType {
	/// <summary>
	/// Each member names which check an assertion applies to its argument: true or false for a
	/// bool, null or not null for a reference.
	/// </summary>
	IS_TRUE,
	IS_FALSE,
	IS_NULL,
	IS_NOT_NULL
}

/// <summary>
/// Selects instructions that should be considered as access by the code
/// </summary>
[Flags]
internal enum CollectionAccessType {
	/// <summary>Indicates that the marked element should be considered as unused (not used).</summary>
	None = 0,
	/// <summary>Applying content reading instructions to the marked element (Property, Field) is analyzed</summary>
	Read = 1,
	/// <summary>Applying to the tagged element (Property, Field) instructions to change the internal content is analyzed</summary>
	ModifyExistingContent = 2,
	/// <summary>
	/// The content changes of the marked element take place after its assignment, and the element can be considered as fully used
	/// </summary>
	UpdatedContent = ModifyExistingContent | 4
}

/// <summary>
/// Selects declarations that are always considered used by the code
/// </summary>
[Flags]
internal enum ImplicitUseKindFlags {
	/// <summary>
	/// Considers the declaration as used if it is used (read) or assigned (written) somewhere in the program's text
	/// </summary>
	Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

	/// <summary>
	/// Considers the declaration as used if it is used (read) somewhere in the program's text
	/// </summary>
	Access = 1,

	/// <summary>
	/// Considers the declaration as used if it is assigned in the program's code
	/// </summary>
	Assign = 2,

	/// <summary>
	/// Overload of <see cref="InstantiatedNoFixedConstructorSignature"/>, designed to exclude all constructors with known signatures
	/// </summary>
	InstantiatedWithFixedConstructorSignature = 4,

	/// <summary>
	/// Considers the explicit call in the source code of the declaration of the class constructor as used
	/// </summary>
	InstantiatedNoFixedConstructorSignature = 8
}

/// <summary>
/// Chooses the object types to which the attribute <see cref="ImplicitUseKindFlags"/> applies
/// </summary>
[Flags]
enum ImplicitUseTargetFlags {
	/// <summary>
	/// <see cref="Itself"/>
	/// </summary>
	Default = Itself,
	/// <summary>
	/// Declaration of the element itself (element type) and elements contained within it
	/// </summary>
	WithMembers = Itself | Members,

	/// <summary>
	/// Specific element declaration
	/// </summary>
	Itself = 1,

	/// <summary>
	/// All members of the marked element
	/// </summary>
	Members = 2,

	/// <summary>
	/// All members of the marked element, as well as all members of descendants from it
	/// </summary>
	WithInheritors = 4
}
