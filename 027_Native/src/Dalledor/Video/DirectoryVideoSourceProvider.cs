/*
 * Creates DirectoryVideoSource instances and their setup controls, and supplies a localized name
 * and description; the attribute links it to DirectoryVideoSourceConfiguration for storing
 * settings.
 */
using Dalledor.Discovery;
using Dalledor.Localization;
using Dalledor.Setup;
using System;

namespace Dalledor.Video
{
    /// <summary>
    /// Provides instance of <see cref="DirectoryVideoSource"/> class.
    /// </summary>
    [VideoSourceConfiguration(typeof(DirectoryVideoSourceConfiguration))]
    [Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
    public sealed class DirectoryVideoSourceProvider : IVideoSourceProvider
    {
        #region [private] static: LocalizationScope

        private static LocalizationScope LocalizationScope
        {
            get;
        } = new LocalizationScope("Dalledor.Video.DirectoryVideoSourceProvider");

        #endregion

        #region static

        static DirectoryVideoSourceProvider()
        {
            // Loads this assembly's locales once, before any localized name or description is
            // looked up.
            Locales.LoadFromAssembly(typeof(DirectoryVideoSourceProvider).Assembly);
        }

        private static string GetLocalizedString(string stringId, string fallback = null)
        {
            // The key is the scope followed by the string id; callers here pass no fallback, so it
            // is null.
            return Locale.Current.GetString(LocalizationScope + stringId, fallback);
        }

        #endregion

        /// <inheritdoc/>
        public IVideoSource CreateVideoSource()
        {
            // Each call returns a new, unconfigured source with default extensions, Repeat on and
            // a 40 ms delay.
            return new DirectoryVideoSource();
        }

        /// <inheritdoc/>
        public Type SourceType
        {
            get { return typeof(DirectoryVideoSource); }
        }

        /// <inheritdoc/>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="source"/> is not the right type.</exception>
        /// <exception cref="SetupControlCreationException">Failed to create control.</exception>
        public ISetupControl CreateSetupControl(IVideoSource source)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            // Rejects any source that is not a DirectoryVideoSource before the cast below.
            Verify.Argument.IsOfType<DirectoryVideoSource>(source, nameof(source));

            return new DirectoryVideoSourceSetupControl((DirectoryVideoSource)source);
        }

        /// <inheritdoc/>
        public string Name
        {
            get
            {
                return GetLocalizedString("ProviderName");
            }
        }

        /// <inheritdoc/>
        public string Description
        {
            get
            {
                return GetLocalizedString("ProviderDescription");
            }
        }

        /// <summary>
        /// Returns a <see cref="String"/> that represents this <see cref="DirectoryVideoSourceProvider"/>.
        /// </summary>
        /// <returns>A <see cref="String"/> that represents this <see cref="DirectoryVideoSourceProvider"/>.</returns>
        public sealed override string ToString()
        {
            // Returns the localized provider name, so lists of providers show that name.
            return Name;
        }
    }
}
