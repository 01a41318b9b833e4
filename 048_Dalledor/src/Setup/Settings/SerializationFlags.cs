using System;

namespace Dalledor.Setup.Settings
{
	/// <summary>
	/// Bit flags controlling how setting values are saved.
	/// </summary>
	[Flags]
	public enum SerializationFlags
	{
		/// <summary>
		/// Does not force saving of values
		/// </summary>
		None = 0,
		/// <summary>
		/// Forces saving of default value if there were no custom value
		/// set.
		/// </summary>
		ForceSaveDefaultValue = 0x1
	}
}
