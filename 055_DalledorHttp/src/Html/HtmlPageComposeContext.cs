/*
 * Builds the per-request content context used when rendering a page. At construction every
 * incoming request header becomes a local override, HTML-encoded, under an id of the form
 * Request.Headers[Name]. Lookups check those local overrides first. Ids starting with "Locale." go
 * next to the optional locale. Everything else falls through to the shared global context, which
 * is consulted directly rather than as a base-class parent.
 */
using System.Collections.Specialized;
using System.Net;
using Dalledor.Http.Content;

namespace Dalledor.Http.Html
{
    public class HtmlPageComposeContext : HtmlComposeContext
    {
        private IHtmlComposeContext GlobalContext { get; }
        public ILocale LocaleContext { get; }
        public IHttpListenerContext HttpRequestContext { get; }

        /// <summary>
        /// Passing null to the base constructor keeps the parent chain empty. The global context is
        /// reached only through the explicit final step of TryGetContent. The locale may be null.
        /// </summary>
        public HtmlPageComposeContext(IHttpListenerContext httpRequestContext, IHtmlComposeContext globalContext, ILocale localeContext)
            : base(null)
        {
            Verify.Argument.IsNotNull(httpRequestContext, nameof(httpRequestContext));
            Verify.Argument.IsNotNull(globalContext, nameof(globalContext));

            HttpRequestContext = httpRequestContext;
            GlobalContext = globalContext;
            LocaleContext = localeContext;

            ProvideHeaderValues();
        }

        // Takes header values from http request and add they to the page template context
        private void ProvideHeaderValues()
        {
            NameValueCollection headers = HttpRequestContext.Request.Headers;
            foreach (var header in headers.AllKeys)
            {
                // For example, a "User-Agent" header value becomes available as
                // "Request.Headers[User-Agent]". Encoding matters because templates write content
                // without escaping it.
                Override("Request.Headers[" + header + "]", WebUtility.HtmlEncode(headers.Get(header)));
            }
        }

        public override bool TryGetContent(string contentId, out string content)
        {
            if (base.TryGetContent(contentId, out content))
            {
                return true;
            }

            // The locale is only asked for ids with the "Locale." prefix. Any other id skips
            // straight to the global context.
            if (contentId != null &&
                LocaleContext != null && contentId.StartsWith("Locale.") &&
                LocaleContext.TryGetContent(contentId, out content))
            {
                return true;
            }

            return GlobalContext.TryGetContent(contentId, out content);
        }
    }
}
