/*
 * Registers bundles: one URI served by a StaticContentHandler whose content is several other
 * mapped resources joined with newlines. The member URIs come from a delegate. For Map they are a
 * fixed list; for MapGlobalCss and MapGlobalScripts they are read at resolve time from the ordered
 * CssEntry or ScriptEntry registrations. MapCore registers a lazily built merged source, an
 * optional transform wrapper over it, and the handler routed by 'uri' metadata. Members are found
 * through the StaticContentEntry registrations that AutofacContentMapper.MapCore adds, so member
 * resources must be mapped into the same container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Autofac.Core;
using Autofac.Features.Metadata;
using Dalledor.Diagnostics.Logs;
using Dalledor.Http.Content;
using Dalledor.Http.Html;
using Dalledor.Verify;

namespace Dalledor.Http
{
    internal sealed class AutofacBundleMapper : IBundleMapper
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(AutofacHttpServiceBuilder));

        /// <summary>
        /// Resolves every registration of T with its metadata, drops null entries, sorts by 'order'
        /// metadata and projects each to a URI. Entries without an int order sort last, and ties
        /// keep registration order because OrderBy is stable; orders 2, none, 1 give the URIs of
        /// order 1, order 2, then the unordered one.
        /// </summary>
        private static string[] ResolveResourceUris<T>(
            IComponentContext c,
            Func<T, string> getUri)
        {
            return c.Resolve<IEnumerable<Meta<T>>>()
                .Where(e => e != null)
                .OrderBy(AutofacExtensions.GetOrder)
                .Select(m => getUri(m.Value))
                .ToArray();
        }

        private static MergedContentSource BuildMergedContentSource(
            IComponentContext c,
            string[] resourceUris)
        {
            // Matching is an exact string comparison between the requested URIs and each
            // StaticContentEntry's 'uri' metadata, which AutofacContentMapper.MapCore sets to the
            // full URI from GetFullUri.
            var entries = c.Resolve<IEnumerable<Meta<StaticContentEntry>>>();

            var contentSourcesByUri = new Dictionary<string, IContentSource>();

            foreach (var entry in entries)
            {
                // An entry counts only if its URI is requested and its named content source
                // (possibly the transformed one) resolves; entries whose source is not registered
                // are skipped without error.
                if (entry.Metadata.TryGetValue("uri", out var oEntryUri) &&
                    oEntryUri != null && Array.IndexOf(resourceUris, oEntryUri.ToString()) >= 0 &&
                    c.TryResolveNamed(entry.Value.ContentSourceName, typeof(IContentSource), out var oContentSource) &&
                    oContentSource != null)
                {
                    // Dictionary.Add throws if two matching StaticContentEntry registrations carry
                    // the same URI, so a URI mapped twice makes building the bundle fail.
                    contentSourcesByUri.Add(oEntryUri.ToString(), (IContentSource)oContentSource);
                }
            }

            // The second pass restores the requested order, which is unrelated to registration
            // order. A requested URI with no matching entry is silently left out, and a URI listed
            // twice is merged twice.
            var contentSources = new List<IContentSource>(contentSourcesByUri.Count);
            foreach (var resourceUri in resourceUris)
            {
                if (contentSourcesByUri.TryGetValue(resourceUri, out var contentSource) &&
                    contentSource != null)
                {
                    contentSources.Add(contentSource);
                }
            }

            // Member contents are concatenated with a single newline between them.
            return new MergedContentSource(
                contentSources: contentSources,
                delimiter: "\n");
        }

        public AutofacBundleMapper(
            [NotNull] AutofacHttpServiceBuilder httpBuilder,
            [CanBeNull] ContentMappingConfiguration configuration)
        {
            Argument.IsNotNull(httpBuilder, nameof(httpBuilder));

            this.HttpBuilder = httpBuilder;
            this.ConfigurationHelper = new ContentMappingConfigurationHelper(configuration);
        }

        [NotNull]
        private AutofacHttpServiceBuilder HttpBuilder { get; }

        [NotNull]
        private ContentMappingConfigurationHelper ConfigurationHelper { get; }

        /// <summary>
        /// Only registers components; the member list is not read until the container first
        /// resolves the bundle's source.
        /// </summary>
        private void MapCore(
            string relativeUri,
            Func<IComponentContext, string[]> resolveUris,
            IContentTransform transform,
            CacheControl cacheControl,
            ContentCacheConfiguration cacheConfiguration,
            ContentCompression compression)
        {
            this.ConfigurationHelper.ApplyDefaults(
                cacheControl: ref cacheControl,
                cacheConfiguration: ref cacheConfiguration,
                compression: ref compression);

            var resourceUri = this.ConfigurationHelper.GetFullUri(relativeUri);
            var sourceName = "bundle://" + relativeUri;

            // A delegate registration defers URI resolution and merging to first resolution; with
            // SingleInstance the merged source and its member list are built once and reused.
            this.HttpBuilder.Builder
                .Register(c => {
                    var resourceUris = resolveUris(c);

                    Log.DebugFormat(
                        "bundle: {0} =\n    merge({1});",
                        resourceUri,
                        string.Join(",\n\t  ", resourceUris));

                    return BuildMergedContentSource(
                        c: c,
                        resourceUris: resourceUris);
                })
                .Named<IContentSource>(sourceName)
                .SingleInstance();

            // With a transform, the handler is pointed at a TransformedContentSource that wraps
            // the merged source and is registered under the same name plus '?transformed'.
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
            }

            // No StaticContentEntry is registered for the bundle itself, so another bundle finds
            // this URI only if some other registration provides one.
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

        public IBundleMapper MapGlobalCss(
            string relativeUri,
            IContentTransform transform,
            CacheControl cacheControl,
            ContentCacheConfiguration cacheConfiguration,
            ContentCompression compression)
        {
            this.MapCore(
                relativeUri: relativeUri,
                resolveUris: c => ResolveResourceUris<CssEntry>(c, e => e.Uri),
                transform: transform,
                cacheControl: cacheControl,
                cacheConfiguration: cacheConfiguration,
                compression: compression);

            return this;
        }

        public IBundleMapper MapGlobalScripts(
            string relativeUri,
            IContentTransform transform,
            CacheControl cacheControl,
            ContentCacheConfiguration cacheConfiguration,
            ContentCompression compression)
        {
            this.MapCore(
                relativeUri: relativeUri,
                resolveUris: c => ResolveResourceUris<ScriptEntry>(c, e => e.Uri),
                transform: transform,
                cacheControl: cacheControl,
                cacheConfiguration: cacheConfiguration,
                compression: compression);

            return this;
        }

        public IBundleMapper Map(
            string relativeUri,
            string[] resourceUris,
            IContentTransform transform,
            CacheControl cacheControl,
            ContentCacheConfiguration cacheConfiguration,
            ContentCompression compression)
        {
            // The array is captured by the delegate and read later at resolve time; cloning keeps
            // later changes by the caller from altering the bundle. resourceUris must not be null,
            // since Clone is called on it directly.
            resourceUris = (string[])resourceUris.Clone();

            this.MapCore(
                relativeUri: relativeUri,
                resolveUris: c => resourceUris,
                transform: transform,
                cacheControl: cacheControl,
                cacheConfiguration: cacheConfiguration,
                compression: compression);

            return this;
        }
    }
}
