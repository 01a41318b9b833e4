/*
 * Response helpers: one ends a response with only a status, the other writes a Cache-Control
 * header from a CacheControl.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Net;

namespace Dalledor.Http {
    public static class HttpListenerResponseExtensions {
        public static void CloseWithHttpStatusCode(this IHttpListenerResponse response, HttpStatusCode statusCode, string statusDescription = null) {
            Verify.Argument.IsNotNull(response, nameof(response));

            // The empty body lets Close send the status alone; without a description, the status
            // code's default text is used.
            response.ContentLength  = 0;
            response.StatusCode     = (int)statusCode;
            response.StatusDescription = statusDescription ?? statusCode.GetDefaultDescription();

            response.Close();
        }

        public static void SetCacheControl(this IHttpListenerResponse response, CacheControl cacheControl) {
            Verify.Argument.IsNotNull(response, nameof(response));

            // A null cacheControl leaves the response untouched.
            if (cacheControl != null) {
                var lParts = new List<string>();

                if (cacheControl.Scope != null) {
                    // Only Private and Public produce a directive; any other scope value adds
                    // nothing.
                    switch (cacheControl.Scope.Value) {
                        case CacheScope.Private:
                            lParts.Add("private");
                            break;
                        case CacheScope.Public:
                            lParts.Add("public");
                            break;
                    }
                }

                if (cacheControl.NoCache) {
                    lParts.Add("no-cache");
                }

                if (cacheControl.NoStore) {
                    lParts.Add("no-store");
                }

                if (cacheControl.MaxAge != null) {
                    // Truncates to whole seconds, so 90.7 seconds becomes "max-age=90"; invariant
                    // culture keeps the number free of culture-specific formatting. Public scope
                    // with one hour gives "public, max-age=3600".
                    lParts.Add("max-age=" + ((int)cacheControl.MaxAge.Value.TotalSeconds).ToString(CultureInfo.InvariantCulture));
                }

                // The header is added only when at least one directive applies, in the fixed order
                // scope, no-cache, no-store, max-age.
                if (lParts.Count > 0) {
                    response.AddHeader("Cache-Control", string.Join(", ", lParts));
                }
            }
        }
    }
}
