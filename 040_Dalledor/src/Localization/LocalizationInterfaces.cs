using System;
using System.Globalization;

namespace Dalledor.Localization
{
    /// <summary>
    /// The strings of one culture (see <see cref="Locale"/>).
    /// </summary>
    public interface ILocale
    {
        CultureInfo Culture { get; }

        bool TryGetString(string stringId, out string value);
    }

    /// <summary>
    /// A text that may differ from locale to locale.
    /// </summary>
    public interface IStringSource
    {
        /// <summary>Gets the text for the current locale.</summary>
        string Value { get; }

        string GetValueForLocale(ILocale locale);
    }

    /// <summary>
    /// A source of locale strings, loaded when a string of its locale is first asked for.
    /// </summary>
    public interface ILocaleSource
    {
        void Load(ILocaleLoadContext context);
    }

    /// <summary>
    /// Takes the strings a <see cref="ILocaleSource"/> loads; a higher priority replaces a string.
    /// </summary>
    public interface ILocaleLoadContext
    {
        void SetString(string stringId, string value, int priority = 0);
    }

    /// <summary>
    /// Is told when <see cref="Locale.Current"/> changes, until it raises <see cref="Stopped"/>.
    /// </summary>
    public interface ICurrentLocaleObserver
    {
        event EventHandler Stopped;

        void NotifyChanged();
    }

    /// <summary>
    /// The outcome of <see cref="Locales.LoadFromAssembly"/>.
    /// </summary>
    public enum AssemblyLocaleLoadResult
    {
        /// <summary>The assembly was looked at before.</summary>
        AlreadyChecked,
        /// <summary>The assembly holds no locale resources.</summary>
        NoFilesFound,
        /// <summary>At least one locale source was added.</summary>
        FilesUpdated,
    }
}
