/*
 * Tells the localizer loop whether to stop: TryNextLocalizer moves on to the next localizer, while
 * NoLocalizationAvailable and Completed stop it, and Completed may carry a null localization.
 */
namespace Dalledor.Localization.WinForms
{
	internal struct LocalizationResult
	{
		public static LocalizationResult TryNextLocalizer { get; } = new LocalizationResult(null, false);

		public static LocalizationResult NoLocalizationAvailable { get; } = new LocalizationResult(null, true);

		public static LocalizationResult Completed(ElementLocalization localization)
		{
			return new LocalizationResult(localization, true);
		}

		public LocalizationResult(ElementLocalization localization, bool isCompleted)
		{
			Localization = localization;
			IsCompleted = isCompleted;
		}

		public ElementLocalization Localization
		{
			get;
		}

		public bool IsCompleted
		{
			get;
		}
	}
}
