using System;

namespace Dalledor
{
	// ReSharper disable UnusedTypeParameter

	/// <summary>
	/// Specify what is considered to be used implicitly.
	/// </summary>
	[Flags]
	internal enum ImplicitUseTargetFlags
	{
		/// <summary>
		/// Members of entity are used.
		/// </summary>
		Members = 1 << 1,

		/// <summary>
		/// Entity marked with attribute and all its members used.
		/// </summary>
		WithMembers = Itself | Members,

		/// <summary>
		/// Entity marked with attribute and all its inherited entities are used.
		/// </summary>
		WithInheritors = 4,

		/// <summary>
		/// Entity itself is used.
		/// </summary>
		Itself = 1 << 0,

		/// <summary>
		/// Default.
		/// </summary>
		Default = Itself
	}

	/// <summary>
	/// Specify the details of implicitly used symbol.
	/// </summary>
	[Flags]
	internal enum ImplicitUseKindFlags
	{
		/// <summary>
		/// Specify the default ImplicitUse.
		/// </summary>
		Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

		/// <summary>
		/// Indicates implicit access to a member.
		/// </summary>
		Access = 1 << 0,

		/// <summary>
		/// Indicates implicit assignment to a member.
		/// </summary>
		Assign = 1 << 1,

		/// <summary>
		/// Indicates implicit instantiation of a type with fixed constructor signature.
		/// That means any unused constructor parameters won't be reported as such.
		/// </summary>
		InstantiatedWithFixedConstructorSignature = 1 << 2,

		/// <summary>
		/// Indicates implicit instantiation of a type.
		/// </summary>
		InstantiatedNoFixedConstructorSignature = 1 << 3,
	}

	/// <summary>
	/// Specify what is considered to be used when evaluating collection initializer.
	/// </summary>
	[Flags]
	internal enum CollectionAccessType
	{
		/// <summary>
		/// No specific access.
		/// </summary>
		None = 0,

		/// <summary>
		/// Means that entity's content being read.
		/// </summary>
		Read = 1 << 0,

		/// <summary>
		/// Means that entity's content being changed.
		/// </summary>
		ModifyExistingContent = 1 << 1,

		/// <summary>
		/// Means that entity are being changed, and
		/// entity's collection are being filled.
		/// </summary>
		UpdatedContent = ModifyExistingContent | 1 << 2
	}

	/// <summary>
	/// Assertion condition type.
	/// </summary>
	internal enum AssertionConditionType
	{
		/// <summary>
		/// Marked method assert the value is true
		/// </summary>
		IS_TRUE = 0,

		/// <summary>
		/// Marked method assert the value is false
		/// </summary>
		IS_FALSE = 1,

		/// <summary>
		/// Marked method assert the value is null
		/// </summary>
		IS_NULL = 2,

		/// <summary>
		/// Marked method assert the value isn't null
		/// </summary>
		IS_NOT_NULL = 3
	}
	// ReSharper restore UnusedTypeParameter
}
