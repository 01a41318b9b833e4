/*
 * Outcome of one localizer attempt: IsCompleted false passes the control to the next localizer,
 * true stops the chain, and Localization is null when nothing was bound.
 */
namespace Dalledor.Localization.WinForms
{
    internal readonly struct LocalizationResult
    {
        public static LocalizationResult TryNextLocalizer { get; } = new LocalizationResult(null, false);
        public static LocalizationResult NoLocalizationAvailable { get; } = new LocalizationResult(null, true);

        public static LocalizationResult Completed(ElementLocalization? localization) => new LocalizationResult(localization, true);

        public LocalizationResult(ElementLocalization? localization, bool isCompleted)
        {
            Localization = localization;
            IsCompleted = isCompleted;
        }

        public ElementLocalization? Localization { get; }
        public bool IsCompleted { get; }
    }
}
