/*
 * Exposes a source name and the locale it supplies.
 */
namespace CarControl.Localization
{
    public interface ILocaleSetupSource
    {
        string SourceName { get; }
        string LocaleName { get; }
    }
}
