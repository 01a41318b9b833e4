/*
 * Entry point and helpers for wiring HTTP handling into an Autofac ContainerBuilder. Http starts a
 * fluent AutofacHttpServiceBuilder. The other helpers read metadata that the mappers attach to
 * registrations. 'order' sorts CSS and script entries when ComposeHtml renders link and script
 * tags, while 'uri' and 'default' decide how BuildAggregateHandler routes each
 * IHttpRequestHandler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using Autofac.Features.Metadata;
using Dalledor.Http.Html;
using Dalledor.Verify;

namespace Dalledor.Http
{
    public static class AutofacExtensions
    {
        public static IHttpServiceBuilder Http(
            this ContainerBuilder builder,
            string rootUri = null)
        {
            Argument.IsNotNull(builder, nameof(builder));

            return new AutofacHttpServiceBuilder(
                builder: builder,
                rootUri: rootUri);
        }

        /// <summary>
        /// Returns 'order' only when it is a boxed int. Anything else, including a missing key, a
        /// null meta or an order stored as long, yields int.MaxValue, so that entry sorts after all
        /// ordered ones.
        /// </summary>
        internal static int GetOrder<T>(Meta<T> meta)
        {
            if (meta != null && meta.Metadata.TryGetValue("order", out var oOrder) && oOrder is int order)
            {
                return order;
            }

            return int.MaxValue;
        }

        /// <summary>
        /// Accepts a single string or any sequence of strings under 'uri'; null metadata, a missing
        /// key or a value of another type gives no URIs.
        /// </summary>
        private static IEnumerable<string> GetUris(IDictionary<string, object> metadata)
        {
            if (metadata == null)
            {
                yield break;
            }

            if (metadata.TryGetValue("uri", out var oUri))
            {
                if (oUri is string uri)
                {
                    yield return uri;
                }
                else if (oUri is IEnumerable<string> uris)
                {
                    foreach (var item in uris)
                    {
                        yield return item;
                    }
                }
            }
        }

        /// <summary>
        /// True only for a boxed bool true under 'default'; a string such as 'true' does not count.
        /// </summary>
        private static bool IsDefault(IDictionary<string, object> metadata)
        {
            return (metadata != null &&
                metadata.TryGetValue("default", out var oDefault) &&
                oDefault is bool defaultFlag &&
                defaultFlag);
        }

        /// <summary>
        /// Renders one stylesheet link per non-null entry, in 'order' metadata order. A single
        /// entry '/site.css' gives a link element with href '/site.css', rel 'stylesheet' and type
        /// 'text/css'.
        /// </summary>
        public static string ComposeHtml(
            this IEnumerable<Meta<CssEntry>> globalCss)
        {
            Argument.IsNotNull(globalCss, nameof(globalCss));

            var globalCssEntries = globalCss
                .Where(e => e != null)
                .OrderBy(GetOrder)
                .Select(m => m.Value);

            using (var writer = new StringWriter())
            {
                using (var html = new HtmlWriter(writer))
                {
                    foreach (var entry in globalCssEntries)
                    {
                        html.WriteElement(elementName: "link", attributes: new ElementAttributes {
                            { "href", entry.Uri },
                            { "rel", "stylesheet" },
                            { "type", "text/css" }
                        });
                    }
                }

                // The string is read only after the HtmlWriter's using block has ended, so
                // anything it writes while being disposed is included.
                return writer.ToString();
            }
        }

        /// <summary>
        /// Works like the CSS overload, but emits a script element carrying only a src attribute
        /// for each entry.
        /// </summary>
        public static string ComposeHtml(
            this IEnumerable<Meta<ScriptEntry>> globalScripts)
        {
            Argument.IsNotNull(globalScripts, nameof(globalScripts));

            var globalScriptEntries = globalScripts
                .Where(e => e != null)
                .OrderBy(GetOrder)
                .Select(m => m.Value);

            using (var writer = new StringWriter())
            {
                using (var html = new HtmlWriter(writer))
                {
                    foreach (var entry in globalScriptEntries)
                    {
                        html.WriteElement(elementName: "script", attributes: new ElementAttributes {
                            { "src", entry.Uri }
                        });
                    }
                }

                return writer.ToString();
            }
        }

        /// <summary>
        /// Patterns that WildcardPattern reports as exact get the exact absolute-path matcher;
        /// everything else is matched through the pattern.
        /// </summary>
        private static IUriMatcher CreateUriMatcher(string uri)
        {
            var pattern = new WildcardPattern(uri);
            return pattern.IsExactMatchPattern
                ? (IUriMatcher)new ExactAbsolutePathUriMatcher(uri)
                : new PatternAbsolutePathUriMatcher(pattern);
        }

        /// <summary>
        /// Handlers are added in enumeration order. Each gets one route per URI in its 'uri'
        /// metadata, so a handler with two URIs is routed twice, and one with none is reachable
        /// only as the default.
        /// </summary>
        public static IHttpRequestHandler BuildAggregateHandler(
            this IEnumerable<Meta<IHttpRequestHandler>> httpHandlers)
        {
            Argument.IsNotNull(httpHandlers, nameof(httpHandlers));

            var aggregate = new AggregateHttpRequestHandler();

            foreach (var httpHandler in httpHandlers)
            {
                foreach (var uri in GetUris(httpHandler.Metadata))
                {
                    aggregate.Route(CreateUriMatcher(uri), httpHandler.Value);
                }

                // A handler flagged 'default' is set as the fallback in addition to any routes it
                // already has.
                if (IsDefault(httpHandler.Metadata))
                {
                    aggregate.SetDefaultHttpRequestHandler(httpHandler.Value);
                }
            }

            return aggregate;
        }
    }
}
