/*
 * Registers the header-framed camera source with video setup: it creates MicroDigitalSource
 * instances, names them from localized strings, and builds a settings page over the source's
 * settings. The attribute links the provider to MicroDigitalSourceConfiguration for persistence.
 * The static constructor loads localized resources from this assembly before the type is first
 * used.
 */
using System;
using Dalledor.Localization;
using Dalledor.Setup;
using Dalledor.Setup.Settings;
using Dalledor.Verify;

namespace Dalledor.Video
{
    #region Usings

    #endregion

    [Obsolete]
    [VideoSourceConfiguration(typeof(MicroDigitalSourceConfiguration))]
    public sealed class MicroDigitalSourceProvider : IVideoSourceProvider
    {
        static MicroDigitalSourceProvider()
        {
            Locales.LoadFromAssembly(typeof(MicroDigitalSourceProvider).Assembly);
        }

        #region Localized strings

        private static LocalizationScope LocalizationScope { get; } =
            new LocalizationScope("Dalledor.Video.MicrodigitalSourceProvider");

        private static string GetLocalizedString(string stringId, string fallback = null)
        {
            return Locale.Current.GetString(LocalizationScope + stringId, fallback);
        }

        #endregion

        #region IVideoSourceProvider implementation

        public Type SourceType => typeof(MicroDigitalSource);

        public string Name => GetLocalizedString("Name");

        public string Description => GetLocalizedString("Description");

        public IVideoSource CreateVideoSource()
        {
            return new MicroDigitalSource();
        }

        /// <summary>
        /// Accepts only sources of SourceType; the cast to IPCameraSource holds because
        /// MicroDigitalSource derives from it, and the page shows the six settings
        /// MicroDigitalSource yields.
        /// </summary>
        public ISetupControl CreateSetupControl(IVideoSource source)
        {
            Argument.IsNotNull(source, nameof(source));
            Argument.IsOfType(source, SourceType, nameof(source));

            return new SettingsSetupControl(((IPCameraSource)source).GetSettings())
            {
                Text = GetLocalizedString("SetupControlTitle")
            };
        }

        #endregion

        public override string ToString()
        {
            return Name;
        }
    }
}
