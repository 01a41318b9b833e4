/*
 * Adds a string id and a fallback to a binding; GetString reads Locale.Current at call time, so
 * each UpdateValue uses whichever locale is current then.
 */
namespace Dalledor.Localization.WinForms
{
    internal abstract class StringLocalizationBinding : LocalizationBinding
    {
        protected StringLocalizationBinding(string stringId, string fallback)
        {
            StringId = stringId;
            Fallback = fallback;
        }

        public string StringId { get; }
        public string Fallback { get; }

        protected string GetString()
        {
            return LocaleExtensions.GetString(Locale.Current, StringId, Fallback);
        }
    }
}
