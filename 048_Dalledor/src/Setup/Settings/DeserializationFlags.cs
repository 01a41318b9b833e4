/*
 * Bit flags for loading settings; None is zero and DoNotForceDefaultValue is 0x1.
 */
using System;

namespace Dalledor.Setup.Settings
{
	[Flags]
	public enum DeserializationFlags
	{
		None = 0,
		DoNotForceDefaultValue = 0x1
	}
}
