/*
 * Factory for NetClientVideoSource instances and their setup controls, with a localized name and
 * description. The attribute links it to the configuration class that stores the endpoint.
 */
using System;
using Dalledor.Localization;
using Dalledor.Setup;

namespace Dalledor.Video
{
    [VideoSourceConfiguration(typeof (NetClientVideoSourceConfiguration))]
    public sealed class NetClientVideoSourceProvider : IVideoSourceProvider
    {
        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("dalledor.video.NetClientVideoSourceProvider");

        /// <summary>
        /// Loads the assembly's locale strings once, before Name or Description is first read.
        /// </summary>
        static NetClientVideoSourceProvider()
        {
            Locales.LoadFromAssembly(typeof(NetClientVideoSourceProvider).Assembly);
        }

        private static string GetLocalizedString(string stringId, string fallback = null)
        {
            return Locale.Current.GetString(LocalizationScope + stringId, fallback);
        }

        public IVideoSource CreateVideoSource()
        {
            return new NetClientVideoSource(); 
        }

        public Type SourceType => typeof (NetClientVideoSource);

        public ISetupControl CreateSetupControl(IVideoSource source)
        {
            // The cast throws InvalidCastException when the given source isn't a
            // NetClientVideoSource.
            return new NetClientVideoSourceSetupControl((NetClientVideoSource) source);
        }

        public string Name => GetLocalizedString(nameof(Name));

        public string Description => GetLocalizedString(nameof(Description));

        public override string ToString()
        {
            return Name;
        }
    }
}
