using System;

namespace Dalledor
{
	/// <summary>
	/// Specify context where an entity should be considered as used implicitly.
	/// </summary>
	[Flags]
	internal enum ImplicitUseKindFlags
	{
		/// <summary>
		/// Doesn't give any additional info. Results in default <see cref="ImplicitUseKindFlags.Access"/> and <see cref="ImplicitUseKindFlags.Assign"/> values.
		/// Usually used to export implicit usage info from a library (via Json, for example) and to import it back.
		/// </summary>
		Default = 7,
		/// <summary>
		/// An entity marked with the attribute can be accessed from the code.
		/// </summary>
		Access = 1,
		/// <summary>
		/// An entity marked with the attribute can be assigned from the code
		/// </summary>
		Assign = 2,
		/// <summary>
		/// An entity marked with the attribute was instantiated from the DI container. This does not include Ctors.
		/// </summary>
		InstantiatedWithFixedConstructorSignature = 4,
		/// <summary>
		/// An entity marked with the attribute was instantiated from the DI container.
		/// The DI container uses complex logic to choose Ctor, which is unknown to the code analyzer.
		/// </summary>
		InstantiatedNoFixedConstructorSignature = 8,
	}
}
