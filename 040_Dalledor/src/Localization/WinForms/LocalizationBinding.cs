/*
 * Base for one localized property, which UpdateValue refreshes from the current locale.
 */
namespace Dalledor.Localization.WinForms
{
	internal abstract class LocalizationBinding
	{
		public abstract void UpdateValue();

		protected LocalizationBinding()
		{
		}
	}
}
