/*
 * Keeps the session id in a cookie named "session". A missing, empty or whitespace-only value
 * reads back as null. Setting a null id writes an empty value, which therefore later reads back as
 * null as well.
 */
using System.Net;

namespace Dalledor.Http {
    public class CookieSessionIdProvider : ISessionIdProvider {
        public string GetSessionId(IHttpListenerRequest request) {
            Verify.Argument.IsNotNull(request, "request");

            string sessionId = request.Cookies[SessionCookieName]?.Value;

            if (!string.IsNullOrWhiteSpace(sessionId))
                return sessionId;
            return null;
        }

        public void SetSessionId(IHttpListenerResponse response, string sessionId) {
            Verify.Argument.IsNotNull(response, "response");

            response.Cookies.Add(new Cookie(SessionCookieName, sessionId ?? ""));
        }

        #region Data

        private const string SessionCookieName = "session";

        #endregion
    }
}
