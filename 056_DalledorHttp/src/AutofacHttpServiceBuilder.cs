/*
 * Collects HTTP service registrations into an Autofac ContainerBuilder. Request handlers, pages,
 * navigation entries and global CSS and script entries are registered as types or instances tagged
 * with "uri", "order" or "default" metadata, and each registering method returns the same builder
 * so calls can be chained. Handler URIs from RegisterHttpHandler get the optional root URI
 * prefixed, while page URIs are taken from the navigation entries unchanged. The bundle,
 * assembly-resource and file mappers each receive this builder and a configuration that merges the
 * builder-level cache and compression defaults with any per-mapper configuration.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autofac;
using Dalledor.Http.Content;
using Dalledor.Http.Html;

namespace Dalledor.Http
{
    internal sealed class AutofacHttpServiceBuilder : IHttpServiceBuilder
    {
        /// <summary>
        /// A compression of int.MinValue means "not set", the same sentinel that
        /// ContentMappingConfigurationHelper.ApplyDefaults checks for. Null cache arguments mean
        /// there is no builder-level default. rootUri is not validated and may be null or empty.
        /// </summary>
        public AutofacHttpServiceBuilder(ContainerBuilder builder, string rootUri, CacheControl defaultCacheControl = null,
            ContentCacheConfiguration defaultCacheConfiguration = null,
            ContentCompression defaultContentCompression = (ContentCompression)int.MinValue)
        {
            Verify.Argument.IsNotNull(builder, nameof(builder));

            Builder = builder;
            RootUri = rootUri;
            _defaultCacheControl = defaultCacheControl;
            _defaultCacheConfiguration = defaultCacheConfiguration;
            _defaultCompression = defaultContentCompression;
        }

        internal ContainerBuilder Builder { get; }

        private string RootUri { get; }

        /// <summary>
        /// Prefixes by plain concatenation with no separator handling, so root "/app" and "/status"
        /// give "/app/status". A null, empty or whitespace root leaves the URI unchanged.
        /// </summary>
        private string GetFullUri(string uri)
        {
            if (!string.IsNullOrWhiteSpace(RootUri))
                return RootUri + uri;

            return uri;
        }

        /// <summary>
        /// The entry is registered as an instance with "order" metadata. Omitting order gives it
        /// int.MaxValue, the largest possible value.
        /// </summary>
        public IHttpServiceBuilder RegisterNavBarEntry(NavigationEntry entry, int order = int.MaxValue)
        {
            Verify.Argument.IsNotNull(entry, nameof(entry));

            Builder.RegisterInstance(entry)
                .WithMetadata("order", order);

            return this;
        }
        
        /// <summary>
        /// The URI is wrapped in a CssEntry and stored with its order, and no root prefix is
        /// applied.
        /// </summary>
        public IHttpServiceBuilder RegisterGlobalCss(string relativeUri, int order)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(relativeUri, nameof(relativeUri));

            Builder.RegisterInstance(new CssEntry(relativeUri))
                .WithMetadata("order", order);

            return this;
        }

        /// <summary>
        /// Follows the same pattern as RegisterGlobalCss, but wraps the URI in a ScriptEntry.
        /// </summary>
        public IHttpServiceBuilder RegisterGlobalScript(string relativeUri, int order)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(relativeUri, nameof(relativeUri));

            Builder.RegisterInstance(new ScriptEntry(relativeUri))
                .WithMetadata("order", order);

            return this;
        }

        /// <summary>
        /// Registers T as an IHttpRequestHandler whose "uri" metadata is the root-prefixed URI. The
        /// URI itself is not checked for null or whitespace.
        /// </summary>
        public IHttpServiceBuilder RegisterHttpHandler<T>(string uri) where T : IHttpRequestHandler
        {
            var relativeUri = GetFullUri(uri);
            Builder.RegisterType<T>()
                .As<IHttpRequestHandler>()
                .WithMetadata("uri", relativeUri);

            Log.DebugFormat("handler: {0} => {1}", relativeUri, typeof(T).Name);

            return this;
        }

        /// <summary>
        /// Unlike RegisterHttpHandler, the "uri" metadata is entry.RelativeUri without the root
        /// prefix. The same entry is then added as a navigation entry with the given order.
        /// </summary>
        public IHttpServiceBuilder RegisterPage<T>(NavigationEntry entry, int order = int.MaxValue) where T : IHttpRequestHandler
        {
            Verify.Argument.IsNotNull(entry, nameof(entry));

            Builder.RegisterType<T>()
                .As<IHttpRequestHandler>()
                .WithMetadata("uri", entry.RelativeUri);

            RegisterNavBarEntry(entry, order);

            Log.DebugFormat("page: {0} => {1}", entry.RelativeUri, typeof(T).Name);

            return this;
        }

        /// <summary>
        /// A single registration of T carries every entry's URI as a string array in its "uri"
        /// metadata. An empty list registers T with an empty array and adds no navigation entries.
        /// </summary>
        public IHttpServiceBuilder RegisterPages<T>(List<NavigationEntry> entries) where T : IHttpRequestHandler
        {
            Verify.Argument.IsNotNull(entries, nameof(entries));

            Builder.RegisterType<T>()
                .As<IHttpRequestHandler>()
                .WithMetadata("uri", entries.Select(x => x.RelativeUri).ToArray());

            // In this overload every entry gets the same order, int.MaxValue.
            var order = int.MaxValue;
            foreach (var entry in entries)
            {
                RegisterNavBarEntry(entry, order);
                Log.DebugFormat("page: {0} => {1}", entry.RelativeUri, typeof(T).Name);
            }

            return this;
        }

        public IHttpServiceBuilder RegisterPages<T>(List<NavigationEntry> entries, int order) where T : IHttpRequestHandler
        {
            Verify.Argument.IsNotNull(entries, nameof(entries));

            Builder.RegisterType<T>()
                .As<IHttpRequestHandler>()
                .WithMetadata("uri", entries.Select(x => x.RelativeUri).ToArray());

            foreach (var entry in entries)
            {
                RegisterNavBarEntry(entry, order);
                // Order rises by one per entry, so a start of 10 with three entries gives orders
                // 10, 11 and 12.
                order++;
                Log.DebugFormat("page: {0} => {1}", entry.RelativeUri, typeof(T).Name);
            }

            return this;
        }

        /// <summary>
        /// T is tagged with "default" = true metadata and carries no URI.
        /// </summary>
        public IHttpServiceBuilder RegisterDefaultHandler<T>() where T : IHttpRequestHandler
        {
            Builder.RegisterType<T>()
                .As<IHttpRequestHandler>()
                .WithMetadata("default", true);

            Log.DebugFormat("default: => {0}", typeof(T).Name);

            return this;
        }

        /// <summary>
        /// Builds a base configuration from the root URI and the builder-level defaults, then
        /// passes it to ContentMappingConfiguration.Merge with the optional caller configuration,
        /// which may be null.
        /// </summary>
        private ContentMappingConfiguration MergeConfiguration(ContentMappingConfiguration configuration = null)
        {
            return ContentMappingConfiguration.Merge(
                new ContentMappingConfiguration(RootUri, _defaultCacheControl, _defaultCacheConfiguration, _defaultCompression), 
                configuration);
        }

        public IBundleMapper Bundle(ContentMappingConfiguration configuration = null)
        {
            return new AutofacBundleMapper(this, MergeConfiguration(configuration));
            }

        public IResourceMapper AssemblyResources(Assembly resourcesAssembly = null, string resourcesRoot = null, ContentMappingConfiguration configuration = null)
        {
            // When no assembly is given, Assembly.GetCallingAssembly() selects the assembly whose
            // code called AssemblyResources.
            return new AutofacAssemblyResourcesMapper(this, resourcesAssembly ?? Assembly.GetCallingAssembly(), resourcesRoot,
                MergeConfiguration(configuration));
        }

        public IFileMapper Files(string rootDirectory = null, ContentMappingConfiguration configuration = null)
        {
            return new AutofacFileMapper(this, rootDirectory, MergeConfiguration(configuration));
        }

        private static readonly Diagnostics.Logs.ILog Log =
            Diagnostics.Logs.LogManager.GetLog(typeof(AutofacHttpServiceBuilder));

        /// <summary>
        /// These builder-level defaults are read only by MergeConfiguration.
        /// </summary>
        private readonly CacheControl _defaultCacheControl;
        private readonly ContentCacheConfiguration _defaultCacheConfiguration;
        private readonly ContentCompression _defaultCompression;
    }
}
