/*
 * Offers the Basler camera as a video source choice: it creates BaslerSource instances, builds a
 * BaslerSetupControl for an existing source, and reports a localized name and description. The
 * static constructor loads the assembly's locale strings before any instance exists, so the Name
 * and Description initializers can already look them up.
 */
using System;
using Dalledor.Setup;
using Dalledor.Localization;

namespace Dalledor.Video
{
    [VideoSourceConfiguration(typeof(BaslerSourceConfiguration))]
    [Obsolete]
    public class BaslerCameraSourceProvider :
        IVideoSourceProvider
    {
        static BaslerCameraSourceProvider()
        {
            LocalizationScope = new LocalizationScope("Dalledor.Video.BaslerCameraSourceProvider");

            Locales.LoadFromAssembly(typeof(BaslerCameraSourceProvider).Assembly);
        }

        public System.Type SourceType { get; } = typeof(BaslerSource);


        /// <inheritdoc cref="IVideoSourceProvider.Name" />
        public string Name { get; } = GetLocalizedString(nameof(Name));

        /// <inheritdoc cref="IVideoSourceProvider.Description" />
        public string Description { get; } = GetLocalizedString(nameof(Description));

        private static LocalizationScope LocalizationScope { get; }

        /// <summary>
        /// Name and Description call this once, while the instance is built, so a later change of
        /// Locale.Current does not alter them; the key is the scope plus the member name.
        /// </summary>
        private static string? GetLocalizedString(string stringId, string? fallback = null) =>
            Locale.Current.GetString(LocalizationScope + stringId, fallback);

        /// <inheritdoc cref="IVideoSourceProvider.CreateVideoSource" />
        public IVideoSource CreateVideoSource() => new BaslerSource();

        /// <inheritdoc cref="IVideoSourceProvider.CreateSetupControl" />
        public ISetupControl CreateSetupControl(IVideoSource source)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsOfType(source, SourceType, nameof(source));

            // The two checks above make source a non-null BaslerSource, so this cast cannot yield
            // null.
            return new BaslerSetupControl(source as BaslerSource);
        }

        public override string ToString() => Name;
    }
}
