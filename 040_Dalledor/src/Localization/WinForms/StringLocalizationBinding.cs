/*
 * Holds the string id and fallback for text-property bindings; GetString looks the id up in the
 * current locale and passes the fallback along.
 */
using System.Diagnostics.CodeAnalysis;

namespace Dalledor.Localization.WinForms
{
	internal abstract class StringLocalizationBinding : LocalizationBinding
	{
		protected StringLocalizationBinding(string stringId, string fallback)
		{
			StringId = stringId;
			Fallback = fallback;
		}

		public string StringId
		{
			get;
		}

		public string Fallback
		{
			get;
		}

		protected string GetString()
		{
			return Locale.Current.GetString(StringId, Fallback);
		}
	}
}
