/*
 * Recognizes ids written as "%Id%": "%OK%" gives "OK", while "%%" or "OK" give null.
 */
namespace Dalledor.Localization.WinForms
{
	internal static class Utility
	{
		const string StringIdMarker = "%";

		public static string ExtractStringId(string text)
		{
			return text != null && text.Length >= 3 && text.StartsWith(StringIdMarker) && text.EndsWith(StringIdMarker) ?
				text.Substring(1, text.Length - 2) : null;
		}
	}
}
