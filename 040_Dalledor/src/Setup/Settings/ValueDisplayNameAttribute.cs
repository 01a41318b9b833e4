using System;

namespace Dalledor.Setup.Settings
{
	/// <summary>
	/// Указывает альтернативный текст для enum константы, используемый в наборе настроек.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
	public sealed class ValueDisplayNameAttribute : Attribute
	{
		public ValueDisplayNameAttribute(string displayName)
		{
			// Null is stored as given.
			DisplayName = displayName;
		}
		public string DisplayName { get; }
	}
}
