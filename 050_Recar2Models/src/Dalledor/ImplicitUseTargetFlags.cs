using System;
using System.Linq;

namespace Dalledor
{
	/// <summary>
	/// Only entity marked with attribute considered used.
	/// </summary>
	[Flags]

#if DALLEDOR_FRAMEWORK
	public
#else
	internal
#endif
		enum ImplicitUseTargetFlags
	{
		/// <summary>
		/// Default value
		/// </summary>
		Default             = Itself,

		/// <summary>
		/// Indicates that marked element should be considered as used entry point
		/// </summary>
		Itself              = 1,

		/// <summary>
		/// Indicates that symbol's members should be considered as used entry points
		/// </summary>
		Members             = 2,

		/// <summary>
		/// Indicates that symbol should be considered as entry point when using as base type or interface,
		/// in this case base entry type symbol should be specified.
		/// </summary>
		WithInheritors      = 4,

		/// <summary>
		/// <inheritdoc cref="Itself"/>
		/// and
		/// <inheritdoc cref="Members"/>
		/// </summary>
		WithMembers         = Itself | Members
	}

	/// <summary>
	/// Indicates that implicitly used symbol should be preserved from being removed and reported as unused.
	/// </summary>
	[Flags]

#if DALLEDOR_FRAMEWORK
	public
#else
	internal
#endif
		enum ImplicitUseKindFlags
	{
		/// <summary>
		/// Default value
		/// </summary>
		Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

		/// <summary>
		/// Mark class member as used, if this member is only referenced in code.
		/// </summary>
		Access = 1,

		/// <summary>
		/// Mark class member as used, if this member is not referenced in code, but assigned anywhere.
		/// </summary>
		Assign = 2,

		/// <summary>
		/// Mark class as used and all of its constructors with a fixed signature.
		/// </summary>
		InstantiatedWithFixedConstructorSignature   = 4,

		/// <summary>
		/// Mark class as used and all of its constructors,
		/// regardless of the signatures of these constructors.
		/// </summary>
		InstantiatedNoFixedConstructorSignature     = 8
	}
}
