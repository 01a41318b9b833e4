using System;

namespace Dalledor.Localization
{
    public static class LocaleExtensions
    {
        /// <summary>
        /// Gets the localized string for the given locale.
        /// </summary>
        /// <param name="locale">The locale object to use.</param>
        /// <param name="stringId">String ID of the corresponding string.</param>
        /// <param name="fallback">Fallback text to return. If not specified, string ID is returned back.</param>
        /// <returns>Localized string.</returns>
        public static string GetString(this ILocale locale, string stringId, string fallback = null)
        {
            Verify.Argument.IsNotNull(locale, nameof(locale));
            // Order of lookup: this locale, then the fallback locale unless it is this one, then
            // the caller's text, then the id itself.
            if (locale.TryGetString(stringId, out var value))
                return value;
            var fallbackLocale = Locales.Fallback;
            if (locale != fallbackLocale && fallbackLocale != null && fallbackLocale.TryGetString(stringId, out value))
                return value;
            return fallback ?? stringId;
        }
    }
}
