/*
 * Builds a request description from the raw header lines and body stream of one parsed HTTP
 * request. The constructor treats the first line as the request line and every later line as a
 * header. It merges the headers into one case-insensitive map and sets each property from that map
 * once, so later reads do no parsing. Only QueryString is parsed later, on first use. Socket
 * endpoints are read live from the owning context's client socket. TLS, cookies, client
 * certificates and WebSockets are not supported: those members return fixed values or throw
 * NotSupportedException.
 */
using System;
using System.Linq;
using System.Net;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net.Security;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Security.Principal;
using System.Web;

using Dalledor.Http.Content;

namespace Dalledor.Http.Net.Implementation
{
   internal sealed class CustomHttpListenerRequest : IHttpListenerRequest
   {
      /// <summary>
      /// Caches the query collection so Url.Query is parsed only on the first QueryString read.
      /// </summary>
      private NameValueCollection _data;

      [NotNull]
      internal CustomHttpListenerContext Context { get; }

      /// <inheritdoc />
      public Guid RequestTraceIdentifier { get; } = Guid.NewGuid();

      /// <inheritdoc />
      public string HttpMethod { get; }

      /// <inheritdoc />
      public Uri Url { get; }

      /// <inheritdoc />
      public string RawUrl { get; }

      /// <inheritdoc />
      public IReadOnlyList<string> AcceptTypes { get; }

      /// <inheritdoc />
      public IReadOnlyList<string> UserLanguages { get; }

      /// <inheritdoc />
      public bool KeepAlive { get; }

      /// <inheritdoc />
      public string UserAgent { get; }

      /// <inheritdoc />
      public Version ProtocolVersion { get; }

      /// <inheritdoc />
      public NameValueCollection Headers { get; }

      /// <inheritdoc />
      public bool HasEntityBody { get; }

      /// <inheritdoc />
      public NameValueCollection QueryString => _data ?? (_data = HttpUtility.ParseQueryString(Url.Query));

      /// <inheritdoc />
      public IPEndPoint LocalEndpoint
      {
         // The as cast gives null when the socket's endpoint is not an IPEndPoint.
         get { return Context.ClientSocket.LocalEndPoint as IPEndPoint; }
      }

      /// <inheritdoc />
      public IPEndPoint RemoteEndPoint
      {
         get { return Context.ClientSocket.RemoteEndPoint as IPEndPoint; }
      }

      /// <inheritdoc />
      public string ContentType { get; }

      /// <inheritdoc />
      public long ContentLength { get; }

      /// <inheritdoc />
      public bool IsAuthenticated
      {
         get
         {
            // Context.User returns null, so this property is false.
            var identity = Context.User?.Identity;
            return (identity != null) && identity.IsAuthenticated;
         }
      }

      /// <inheritdoc />
      public bool IsLocal { get { return LocalEndpoint.Address.Equals(RemoteEndPoint.Address); } }

      /// <inheritdoc />
      public bool IsSecureConnection { get { return false; } }

      /// <inheritdoc />
      public Uri UrlReferrer { get; }

      /// <inheritdoc />
      public string UserHostAddress { get { return LocalEndpoint.ToString(); } }

      /// <inheritdoc />
      public string UserHostName { get; }

      private string RequestScheme { get { return IsSecureConnection ? "https" : "http"; } }

      internal CustomHttpListenerRequest(CustomHttpListenerContext context, CustomHttpListenerRequestContext requestContext)
      {
         Verify.Argument.IsNotNull(context, nameof(context));
         Verify.Argument.IsNotNull(requestContext, nameof(requestContext));

         // Index 0 must hold the request line, so an empty list is rejected before any parsing.
         if (requestContext.Headers.Count < 1)
         {
            throw new InvalidOperationException("Invalid headers");
         }

         Context = context;

         var headers = requestContext.Headers;
         InputStream = requestContext.Stream;

         // Case-insensitive keys let lookups such as "Content-Length" match "content-length" sent
         // by the client.
         var requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
         for (var i = 1; i < headers.Count; i++)
         {
            // The line is split only at its first colon. "Host: a:8080" gives the key "Host" and
            // the value "a:8080" once leading spaces are trimmed. The key itself is not trimmed.
            var headerParts = headers[i].Split(new[] { ':' }, 2, StringSplitOptions.None);
            var key = headerParts[0];
            var value = headerParts[1].TrimStart(' ');

            string existing;
            // Repeated headers are joined with commas. For example, "Accept: a" followed by
            // "Accept: b" is stored as "a,b".
            if (requestHeaders.TryGetValue(key, out existing))
               value = existing + "," + value;
            requestHeaders[key] = value;
         }

         var request = headers[0];
         // The line is split into at most three parts, so "GET /a?b=1 HTTP/1.1" gives the method
         // "GET", the raw URL "/a?b=1" and the version "HTTP/1.1".
         var firstLine = request.Split(new[] { ' ' }, 3, StringSplitOptions.None);
         var method = firstLine[0];
         var rawUrl = firstLine[1];
         var version = firstLine[2];

         // The protocol token "HTTP/1.1" supplies both the URI scheme "HTTP" and the version
         // "1.1".
         var versionValues = version.Split('/');
         var schema = versionValues[0];
         var versionValue = versionValues[1];

         string host;
         if (!requestHeaders.TryGetValue("Host", out host))
         {
            // A missing Host header becomes an empty string, which is used both in the URL and as
            // UserHostName.
            host = "";
         }
         var protocolVersion = new Version(versionValue);

         var url = new Uri(schema + "://" + host + rawUrl);
         // Only the presence of either header counts, so "Content-Length: 0" still sets
         // HasEntityBody.
         var hasEntityBody = requestHeaders.ContainsKey("Content-Length") || requestHeaders.ContainsKey("Transfer-Encoding");

         HttpMethod = method;
         Headers = AsNameValueCollection(requestHeaders);
         Url = url;
         RawUrl = rawUrl;
         UrlReferrer = GetReferer(requestHeaders);
         AcceptTypes = GetAcceptTypes(requestHeaders);
         UserLanguages = GetUserLanguages(requestHeaders);
         UserAgent = GetUserAgent(requestHeaders);
         ProtocolVersion = protocolVersion;
         KeepAlive = GetKeepAlive(requestHeaders);
         ContentType = GetContentType(requestHeaders);
         ContentLength = GetContentLength(requestHeaders);
         HasEntityBody = hasEntityBody;
         UserHostName = host;
      }

      private static IReadOnlyList<string> GetAcceptTypes(IReadOnlyDictionary<string, string> headers)
      {
         string header;
         if (headers.TryGetValue("Accept", out header))
         {
            var values = QValue.Parse(header).ToList();
            // OrderByDescending is a stable sort, so values with equal q keep the order they had
            // in the header.
            var ordered = values.OrderByDescending(value => value.Q).Select(value => value.Value);
            return ordered.ToArray();
         }
         return new string[0];
      }

      private static IReadOnlyList<string> GetUserLanguages(IReadOnlyDictionary<string, string> headers)
      {
         string header;
         if (headers.TryGetValue("Accept-Language", out header))
         {
            var values = QValue.Parse(header).ToList();
            var ordered = values.OrderByDescending(value => value.Q).Select(value => value.Value);
            return ordered.ToArray();
         }
         return new string[0];
      }

      private static bool GetKeepAlive(IReadOnlyDictionary<string, string> headers)
      {
         string header;
         // The whole value must equal "keep-alive" exactly, so "Keep-Alive" or "keep-alive,
         // Upgrade" gives false, and a missing header gives false for any protocol version.
         return headers.TryGetValue("Connection", out header) && header == "keep-alive";
      }

      private static string GetContentType(IReadOnlyDictionary<string, string> headers)
      {
         string contentType;
         if (headers.TryGetValue("Content-Type", out contentType))
            return contentType;
         return string.Empty;
      }

      private static long GetContentLength(IReadOnlyDictionary<string, string> headers)
      {
         var result = -1L;
         string contentLength;
         if (headers.TryGetValue("Content-Length", out contentLength))
         {
            // The result is -1 when the header is missing or not a number. NumberStyles.Integer
            // allows surrounding whitespace and a sign, so "-5" parses as -5. Two merged copies
            // such as "10,10" do not parse and give -1.
            if (!long.TryParse(contentLength, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
               result = -1L;
         }
         else
         {
            result = -1L;
         }
         return result;
      }

      private static Uri GetReferer(IReadOnlyDictionary<string, string> headers)
      {
         string referer;
         if (!headers.TryGetValue("Referer", out referer))
            return null;

         Uri result;
         // RelativeOrAbsolute accepts both forms; text that cannot be parsed gives null instead of
         // an exception.
         if (Uri.TryCreate(referer, UriKind.RelativeOrAbsolute, out result))
            return result;

         return null;
      }

      private static string GetUserAgent(IReadOnlyDictionary<string, string> headers)
      {
         string userAgent;
         if (!headers.TryGetValue("User-Agent", out userAgent))
            userAgent = string.Empty;
         return userAgent;
      }

      /// <summary>
      /// Each key adds exactly one entry, because repeated headers were already merged into
      /// comma-joined values.
      /// </summary>
      private static NameValueCollection AsNameValueCollection(IReadOnlyDictionary<string, string> dictionary)
      {
         var result = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
         foreach (var pair in dictionary)
         {
            result.Add(pair.Key, pair.Value);
         }
         return result;
      }

      public Encoding ContentEncoding => Encoding.UTF8;

      public CookieCollection Cookies => null;

      public Stream InputStream { get; }

      public bool IsWebSocketRequest => false;

      public string ServiceName => "";

      public X509Certificate2 GetClientCertificate()
      {
         throw new NotSupportedException();
      }

      public Task<X509Certificate2> GetClientCertificateAsync()
      {
         throw new NotSupportedException();
      }
   }
}
