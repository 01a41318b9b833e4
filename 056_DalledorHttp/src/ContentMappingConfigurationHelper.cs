/*
 * Fills in unset cache and compression settings from an optional ContentMappingConfiguration and
 * prefixes URIs with its root URI. Subclasses can read the same defaults through the protected
 * properties.
 */
using Dalledor.Http.Content;

namespace Dalledor.Http
{
    internal class ContentMappingConfigurationHelper
    {
        public ContentMappingConfigurationHelper(ContentMappingConfiguration configuration)
        {
            Configuration = configuration;
        }

        [CanBeNull]
        protected ContentMappingConfiguration Configuration { get; }

        protected CacheControl DefaultCacheControl => Configuration?.CacheControl;
        protected ContentCacheConfiguration DefaultContentCacheConfiguration => Configuration == null ? ContentCacheConfiguration.Default : Configuration.ContentCacheConfiguration;
        protected ContentCompression DefaultContentCompression => Configuration?.ContentCompression ?? (ContentCompression)int.MinValue;

        /// <summary>
        /// Only arguments still at their unset value are replaced: null for the two cache settings
        /// and int.MinValue for compression. With no configuration, cache control stays null and
        /// compression stays int.MinValue, but the cache configuration becomes
        /// ContentCacheConfiguration.Default.
        /// </summary>
        public void ApplyDefaults(ref CacheControl cacheControl, ref ContentCacheConfiguration cacheConfiguration, ref ContentCompression compression)
        {
            if(cacheControl == null)
                cacheControl = DefaultCacheControl;

            if(cacheConfiguration == null)
                cacheConfiguration = DefaultContentCacheConfiguration;

            if(compression == (ContentCompression)int.MinValue)
                compression = DefaultContentCompression;
        }

        public string GetFullUri(string uri)
        {
            if (Configuration != null && !string.IsNullOrWhiteSpace(Configuration.RootUri))
                return Configuration.RootUri + uri;

            return uri;
        }
    }
}
