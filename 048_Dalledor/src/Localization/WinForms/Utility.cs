/*
 * Extracts a string id from text wrapped in percent signs. "%Title%" gives "Title", while "%%" and
 * "Title" give null.
 */
#nullable enable

namespace Dalledor.Localization.WinForms;

internal static class Utility
{
    public static string? ExtractStringId(string? text)
    {
        if (text is not { Length: >= 3 } ||
            !text.StartsWith(StringIdMarker) ||
            !text.EndsWith(StringIdMarker))
            return null;
        return text.Substring(1, text.Length - 2);
    }

    private const string StringIdMarker = "%";
}
