/*
 * Base for one localized property; UpdateValue rewrites that property from the current locale.
 */
namespace Dalledor.Localization.WinForms
{
    internal abstract class LocalizationBinding
    {
        public abstract void UpdateValue();
    }
}
