using System;

namespace Dalledor
{
	[Flags]
	enum ImplicitUseKindFlags
	{
		/// <summary>
		/// Default is 7, the OR of bits 0–2; C# allows it to refer to members declared after it.
		/// </summary>
		Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
		Access = 1 << 0,
		Assign = 1 << 1,
		InstantiatedWithFixedConstructorSignature = 1 << 2,
		InstantiatedNoFixedConstructorSignature = 1 << 3
	}
}
