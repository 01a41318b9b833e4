/*
 * Factory and setup glue for the generic IP camera source: it creates IPCameraSource instances,
 * builds a settings page over their settings, and can fill a source from a connection description.
 * Supports is the gate that Configure checks before it copies host, user name, password and
 * relative URL into the source and switches it to the user-defined camera type. Display texts come
 * from a localization scope whose resources are loaded from this assembly by the static
 * constructor, which runs before the type is first used.
 */
using System;
using System.Linq;
using Dalledor.Localization;
using Dalledor.Setup;
using Dalledor.Setup.Settings;
using Dalledor.Verify;

namespace Dalledor.Video
{
    #region Usings

    #endregion

    [Obsolete("Use IPCameraImageSourceFactory")]
    [VideoSourceConfiguration(typeof(IPCameraSourceConfiguration<IPCameraSource>))]
    public class IPCameraSourceProvider : IVideoSourceProvider, IIPCameraVideoSourceProvider
    {
        #region Localized strings

        /// <summary>
        /// Prefix that is joined with each string id, so a lookup for Name is made under this
        /// scope.
        /// </summary>
        private static LocalizationScope LocalizationScope { get; } =
            new LocalizationScope("Dalledor.Video.IPCameraSourceProvider");

        private static string GetLocalizedString(string stringId, string fallback = null)
        {
            return Localization.Locale.Current.GetString(LocalizationScope + stringId, fallback);
        }

        #endregion

        /// <summary>
        /// Protocols that Configure accepts; the comparison ignores case, so HTTP matches as well.
        /// </summary>
        private static readonly string[] SupportedProtocols =
        {
            "http"
        };

        static IPCameraSourceProvider()
        {
            Locales.LoadFromAssembly(typeof(IPCameraSourceProvider).Assembly);
        }

        #region IVideoSourceProvider

        /// <summary>
        /// Rejects null and sources that are not of SourceType before the cast; the page lists
        /// whatever GetSettings returns.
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

        public IVideoSource CreateVideoSource()
        {
            return new IPCameraSource();
        }

        #endregion

        #region IVideoSourceProvider implementation

        public string Name => GetLocalizedString("Name");

        public string Description => GetLocalizedString("Description");

        public Type SourceType => typeof(IPCameraSource);

        #endregion

        #region IIPCameraVideoSourceProvider

        public bool Supports(IPCameraConnectionConfiguration configuration)
        {
            Argument.IsNotNull(configuration, nameof(configuration));

            // A null Protocol compares unequal to every entry, so the result is false rather than
            // an exception.
            return SupportedProtocols.Any(proto =>
                string.Compare(configuration.Protocol, proto, StringComparison.OrdinalIgnoreCase) == 0);
        }

        public void Configure(IVideoSource videoSource, IPCameraConnectionConfiguration configuration)
        {
            Argument.IsNotNull(videoSource, nameof(videoSource));
            Argument.IsOfType(videoSource, SourceType, nameof(videoSource));
            Argument.IsNotNull(configuration, nameof(configuration));
            // Calling Supports here makes an unsupported protocol throw before any setting is
            // changed.
            Argument.IsTrue(Supports(configuration), nameof(configuration), "Specified configuration is not supported.");

            var vso = (IPCameraSource) videoSource;

            // UserDefined is the catalogue entry with an empty image script, and the request path
            // is written to ImageScript directly from RelativeUrl.
            vso.CameraType.Value = IPCameraType.UserDefined;
            vso.CameraAddress.Value = configuration.HostName;
            vso.Login.Value = configuration.Username;
            vso.Password.Value = configuration.Password;
            vso.ImageScript.Value = configuration.RelativeUrl;
        }

        #endregion

        public override string ToString()
        {
            return Name;
        }
    }
}
