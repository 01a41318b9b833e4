/*
 * Routes each request to one registered handler, or to a fallback when no route matches. Paths
 * registered through ExactAbsolutePathUriMatcher are found by a dictionary lookup before any other
 * matcher is tried. The remaining matchers are tried one by one, and the first match found wins.
 * Both maps are concurrent dictionaries, so routes can be added while requests are being served.
 * The built-in fallback answers 404 with an empty body.
 */
using System;
using System.Collections.Concurrent;
using System.Net;

namespace Dalledor.Http {
    public class AggregateHttpRequestHandler : IHttpRequestHandler {
        public AggregateHttpRequestHandler() {
            _handlersWithExactUri = new ConcurrentDictionary<string, IHttpRequestHandler>();
            _handlers = new ConcurrentDictionary<IUriMatcher, IHttpRequestHandler>();
            _defaultRequestHandler = new DefaultHttpRequestHandler();
        }

        public AggregateHttpRequestHandler(IHttpRequestHandler defaultHttpRequestHandler) {
            Verify.Argument.IsNotNull(defaultHttpRequestHandler, "defaultHttpRequestHandler");

            _handlersWithExactUri = new ConcurrentDictionary<string, IHttpRequestHandler>();
            _handlers = new ConcurrentDictionary<IUriMatcher, IHttpRequestHandler>();
            _defaultRequestHandler = defaultHttpRequestHandler;
        }

        public void Handle(IHttpListenerContext context) {
            Verify.Argument.IsNotNull(context, "context");

            IHttpRequestHandler handler = FindHandlerFor(context);
            if (handler != null)
                handler.Handle(context);
        }

        public void SetDefaultHttpRequestHandler(IHttpRequestHandler httpRequestHandler) {
            Verify.Argument.IsNotNull(httpRequestHandler, "httpRequestHandler");
            _defaultRequestHandler = httpRequestHandler;
        }

        public void Route(IUriMatcher uriMatcher, IHttpRequestHandler httpRequestHandler) {
            Verify.Argument.IsNotNull(uriMatcher, "uriMatcher");
            Verify.Argument.IsNotNull(httpRequestHandler, "httpRequestHandler");

            // Exact-path matchers are stored by their path string, so they are always consulted
            // before pattern matchers, whatever the registration order; routing the same path
            // again replaces the earlier handler.
            var exactAbsolutePathUriMatcher = uriMatcher as ExactAbsolutePathUriMatcher;
            if (exactAbsolutePathUriMatcher != null)
                _handlersWithExactUri[exactAbsolutePathUriMatcher.AbsolutePath] = httpRequestHandler;
            else
                _handlers[uriMatcher] = httpRequestHandler;
        }

        /// <summary>
        /// For a request to /api/items, an exact route for "/api/items" returns at once. Otherwise
        /// the first matcher whose Matches returns true is used. ConcurrentDictionary gives no
        /// enumeration order, so when several matchers fit, which one wins is not fixed by
        /// registration order.
        /// </summary>
        private IHttpRequestHandler FindHandlerFor(IHttpListenerContext context) {
            Uri requestUri = context.Request.Url;
            IHttpRequestHandler result;

            if (_handlersWithExactUri.TryGetValue(requestUri.AbsolutePath, out result))
                return result;

            foreach (var handlerMap in _handlers) {
                if (!handlerMap.Key.Matches(requestUri))
                    continue;

                return handlerMap.Value;
            }

            return _defaultRequestHandler;
        }

        #region DefaultHttpRequestHandler

        private sealed class DefaultHttpRequestHandler : IHttpRequestHandler {
            public void Handle(IHttpListenerContext context) {
                Verify.Argument.IsNotNull(context, "context");

                IHttpListenerResponse response = context.Response;

                // If setting the length or status throws HttpListenerException, the connection is
                // aborted instead of closed.
                try {
                    response.ContentLength = 0;
                    response.StatusCode = (int)HttpStatusCode.NotFound;
                }
                catch (HttpListenerException) {
                    response.Abort();
                    return;
                }

                response.Close();
            }
        }

        #endregion

        #region Private Variables

        /// <summary>
        /// Keyed by ExactAbsolutePathUriMatcher.AbsolutePath, compared with the request's
        /// Uri.AbsolutePath, so query strings do not affect the lookup.
        /// </summary>
        private readonly ConcurrentDictionary<string, IHttpRequestHandler> _handlersWithExactUri;
        private readonly ConcurrentDictionary<IUriMatcher, IHttpRequestHandler> _handlers;

        /// <summary>
        /// Not readonly because SetDefaultHttpRequestHandler can replace it at any time.
        /// </summary>
        private IHttpRequestHandler _defaultRequestHandler;

        #endregion
    }
}
