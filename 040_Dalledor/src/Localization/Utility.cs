/*
 * Reads the LocalizationScopeAttribute of a type, including inherited ones, and returns its scope
 * string, or null when the type has none.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Dalledor.Localization
{
	internal static class Utility
	{
		public static String GetLocalizationScope(Type type)
		{
			Object[] attributes = type.GetCustomAttributes(typeof(LocalizationScopeAttribute), true);

			return attributes.Length != 0 ? ((LocalizationScopeAttribute)attributes[0]).LocalizationScope : null;
		}
	}
}
