/*
 * Holds the registration pipeline shared by file and assembly-resource mappings. MapCore is a
 * template method: it normalizes the name and configuration, then calls the abstract hooks in a
 * fixed order. That order is FormatResourceName, then GetDefaultContentMetadata (only when no
 * metadata is given), FormatSourceName and RegisterSource, so every hook after the first sees the
 * formatted name. It then registers an optional transform wrapper, a StaticContentEntry that
 * bundles use to find this content by URI, and the StaticContentHandler that serves it.
 */
using Autofac;
using Autofac.Core;
using Dalledor.Diagnostics.Logs;
using Dalledor.Http.Content;
using Dalledor.Verify;

namespace Dalledor.Http
{
    internal abstract class AutofacContentMapper
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(AutofacContentMapper));

        protected abstract string FormatResourceName(string resourceName);

        protected abstract string FormatSourceName(string resourceName);

        protected abstract ContentMetadata GetDefaultContentMetadata(string resourceName);

        protected abstract void RegisterSource(
            string resourceName,
            ContentMetadata metadata,
            string sourceName);

        /// <summary>
        /// configuration may be null; it is kept as given and also wrapped in a helper that
        /// supplies defaults and builds full URIs.
        /// </summary>
        protected AutofacContentMapper(
            [NotNull] AutofacHttpServiceBuilder httpBuilder,
            [CanBeNull] ContentMappingConfiguration configuration)
        {
            Argument.IsNotNull(httpBuilder, nameof(httpBuilder));

            this.HttpBuilder = httpBuilder;
            this.Configuration = configuration;
            this.ConfigurationHelper = new ContentMappingConfigurationHelper(configuration);
        }

        [NotNull]
        protected AutofacHttpServiceBuilder HttpBuilder { get; }

        [CanBeNull]
        protected ContentMappingConfiguration Configuration { get; }

        [NotNull]
        protected ContentMappingConfigurationHelper ConfigurationHelper { get; }

        protected void MapCore(
            string resourceName,
            string relativeUri,
            ContentMetadata metadata,
            IContentTransform transform,
            CacheControl cacheControl,
            ContentCacheConfiguration cacheConfiguration,
            ContentCompression compression)
        {
            // Rejects null, empty or whitespace names before any formatting.
            Argument.IsNeitherNullNorWhitespace(resourceName, nameof(resourceName));

            // Fills the caching and compression arguments by reference from the configuration
            // helper, so the handler registered below gets the effective values.
            this.ConfigurationHelper.ApplyDefaults(
                cacheControl: ref cacheControl,
                cacheConfiguration: ref cacheConfiguration,
                compression: ref compression);

            // Formatting comes first because default metadata, the source name and the registered
            // source all depend on the formatted name.
            resourceName = this.FormatResourceName(resourceName);

            if (metadata == null)
            {
                metadata = this.GetDefaultContentMetadata(resourceName);
            }

            var sourceName = this.FormatSourceName(resourceName);

            this.RegisterSource(
                resourceName: resourceName,
                metadata: metadata,
                sourceName: sourceName);

            var resourceUri = this.ConfigurationHelper.GetFullUri(relativeUri);

            // A transform gets its own singleton TransformedContentSource named after the raw
            // source plus '?transformed'. From here on sourceName refers to it, so the entry and
            // handler below serve the transformed content.
            if (transform != null)
            {
                var transformedSourceName = sourceName + "?transformed";
                this.HttpBuilder.Builder
                    .RegisterType<TransformedContentSource>()
                        .WithParameter(ResolvedParameter.ForNamed<IContentSource>(sourceName))
                        .WithParameter(TypedParameter.From(transform))
                        .Named<IContentSource>(transformedSourceName)
                        .SingleInstance();

                sourceName = transformedSourceName;

                Log.DebugFormat("static: {0} => {2}({1})", resourceUri, resourceName, transform);
            }
            else
            {
                Log.DebugFormat("static: {0} => {1}", resourceUri, resourceName);
            }

            // The entry records the final source name and metadata under the full URI;
            // AutofacBundleMapper looks up content by matching this 'uri' metadata.
            this.HttpBuilder.Builder
                .RegisterType<StaticContentEntry>()
                    .WithParameter(TypedParameter.From(sourceName))
                    .WithParameter(TypedParameter.From(metadata))
                    .WithMetadata("uri", resourceUri)
                    .SingleInstance();

            // The handler resolves the same named source and is routed by its 'uri' metadata when
            // AutofacExtensions.BuildAggregateHandler builds the routing table.
            this.HttpBuilder.Builder
                .RegisterType<StaticContentHandler>()
                    .As<IHttpRequestHandler>()
                    .WithParameter(ResolvedParameter.ForNamed<IContentSource>(sourceName))
                    .WithParameter(TypedParameter.From(cacheControl))
                    .WithParameter(TypedParameter.From(cacheConfiguration))
                    .WithParameter(TypedParameter.From(compression))
                    .WithMetadata("uri", resourceUri)
                    .SingleInstance();
        }
    }
}
