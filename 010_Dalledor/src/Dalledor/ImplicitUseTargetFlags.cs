/*
 * Targets of implicit use; Default equals Itself (1), and WithMembers is 3.
 */
using System;

namespace Dalledor
{
	[Flags]
	enum ImplicitUseTargetFlags
	{
		Default = Itself,
		Itself = 1 << 0,
		Members = 1 << 1,
		WithInheritors = 1 << 2,
		WithMembers = Itself | Members
	}
}
