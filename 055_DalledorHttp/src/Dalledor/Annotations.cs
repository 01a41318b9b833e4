namespace Dalledor
{
	using System;

	/// <summary>
	/// Indicates range for assertion at a context.
	/// </summary>
	internal enum AssertionConditionType
	{
		/// <summary>
		/// Indicates that the marked value should be evaluated to true.
		/// </summary>
		IS_TRUE = 0,

		/// <summary>
		/// Indicates that the marked value should be evaluated to false.
		/// </summary>
		IS_FALSE = 1,

		/// <summary>
		/// Indicates that the marked value is null.
		/// </summary>
		IS_NULL = 2,

		/// <summary>
		/// Indicates that the marked value is not null.
		/// </summary>
		IS_NOT_NULL = 3,
	}

	/// <summary>
	/// UpdatedContent is ModifyExistingContent (2) with bit 4 added, giving 6. Adding elements
	/// therefore always implies modifying existing content, and checking it with
	/// HasFlag(ModifyExistingContent) returns true.
	/// </summary>
	[Flags]
	internal enum CollectionAccessType
	{
		/// <summary>Method does not use or modify content of the collection.</summary>
		None = 0,

		/// <summary>Method only reads content of the collection but does not modify it.</summary>
		Read = 1,

		/// <summary>Method can change content of the collection but does not add new elements.</summary>
		ModifyExistingContent = 2,

		/// <summary>Method can add new elements to the collection.</summary>
		UpdatedContent = ModifyExistingContent | 4
	}

	/// <summary>Intent to inform ReSharper for the case that symbol is implicitly marked as used and thus should not be highlighted as unused.</summary>
	[Flags]
	internal enum ImplicitUseKindFlags
	{
		/// <summary>
		/// Default combines Access (1), Assign (2) and InstantiatedWithFixedConstructorSignature
		/// (4) into 7, so it is every flag except InstantiatedNoFixedConstructorSignature (8).
		/// </summary>
		Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
		/// <summary>Only entity marked with attribute considered used.</summary>
		Access = 1,
		/// <summary>Indicates implicit assignment to a member.</summary>
		Assign = 2,
		/// <summary>Indicates implicit instantiation of a type with fixed constructor signature. That means any unused constructor parameters won't be reported as such.</summary>
		InstantiatedWithFixedConstructorSignature = 4,
		/// <summary>Indicates implicit instantiation of a type.</summary>
		InstantiatedNoFixedConstructorSignature = 8,
	}

	/// <summary>Specify what is considered used implicitly.</summary>
	[Flags]
	internal enum ImplicitUseTargetFlags
	{
		/// <summary>
		/// Default equals Itself (1) and marks only the entity, not its members.
		/// </summary>
		Default = Itself,
		/// <summary>Entity marked with attribute is considered used.</summary>
		Itself = 1,
		/// <summary>Members of entity marked with attribute are considered used.</summary>
		Members = 2,
		/// <summary>Entity marked with attribute and all its derived entities are considered used.</summary>
		WithInheritors = 4,
		/// <summary>Entity marked with attribute and all its members are considered used.</summary>
		WithMembers = Itself | Members
	}
}
