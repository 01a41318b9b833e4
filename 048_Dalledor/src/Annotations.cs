using System;

namespace Dalledor
{
	/// <summary>
	/// Kinds of condition an assertion method can check on its argument.
	/// </summary>
	enum AssertionConditionType
	{
		/// <summary>
		/// Determines that the given value is non-null and is satisfying the given condition.
		/// </summary>
		IS_TRUE,

		/// <summary>
		/// Determines that the given value is non-null and is satisfying the opposite condition.
		/// </summary>
		IS_FALSE,

		/// <summary>
		/// Determines that the given value is null.
		/// </summary>
		IS_NULL,

		/// <summary>
		/// Determines that the given value is not null.
		/// </summary>
		IS_NOT_NULL,
	}

	/// <summary>
	/// Flags describing how a method touches a collection passed to it.
	/// </summary>
	[Flags]
	enum CollectionAccessType
	{
		/// <summary>Method does not use or modify content of the collection.</summary>
		None = 0,
		/// <summary>Method only reads content of the collection but does not modify it.</summary>
		Read = 1,
		/// <summary>Method can change content of the collection but does not add new elements.</summary>
		ModifyExistingContent = 2,
		/// <summary>Method can add new elements to the collection.</summary>
		UpdatedContent = ModifyExistingContent | 4,
	}

	/// <summary>
	/// Flags for how a member is used implicitly. Default combines access, assignment and
	/// fixed-signature instantiation.
	/// </summary>
	[Flags]
	enum ImplicitUseKindFlags
	{
		Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
		/// <summary>Only entity marked with attribute considered used.</summary>
		Access = 1,
		/// <summary>Indicates implicit assignment to a member.</summary>
		Assign = 2,
		/// <summary>
		/// Indicates implicit instantiation of a type with fixed constructor signature.
		/// </summary>
		InstantiatedWithFixedConstructorSignature = 4,
		/// <summary>Indicates implicit instantiation of a type.</summary>
		InstantiatedNoFixedConstructorSignature = 8,
	}

	/// <summary>
	/// Specify what is considered to be used implicitly.
	/// </summary>
	[Flags]
	enum ImplicitUseTargetFlags
	{
		/// <summary>
		/// Default is an alias of Itself, so both names share value 1.
		/// </summary>
		Default = Itself,
		Itself = 1,
		/// <summary>Members of entity marked with attribute are considered used.</summary>
		Members = 2,
		/// <summary>Entity marked with attribute and all its members considered used.</summary>
		WithMembers = Itself | Members,
		/// <summary>Inherited entities are considered used.</summary>
		WithInheritors = 4,
	}
}
