using System;
using System.Net;
using System.Net.WebSockets;
using System.Runtime;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Threading.Tasks;
using Dalledor.Diagnostics.Logs;

using HttpListenerRequest = System.Net.HttpListenerRequest;
using HttpListenerResponse = System.Net.HttpListenerResponse;

namespace Dalledor.Http.Net
{
	/// <summary>
	/// Adapts <see cref="HttpListenerContext" /> instance to <see cref="IHttpListenerContext" /> interface.
	/// </summary>
	internal sealed class HttpListenerContextAdapter : IHttpListenerContext, IHttpListenerWebSocket
	{
		/// <summary>
		/// Initializes a new instance of <see cref="HttpListenerContextAdapter" />.
		/// </summary>
		/// <param name="context">
		/// <see cref="HttpListenerContext" /> value to serve.
		/// </param>
		public HttpListenerContextAdapter(HttpListenerContext context)
		{
			// Wraps one listener context for a single request. The request and response adapters
			// are created once, so every filter and handler sees the same instances.
			Verify.Argument.IsNotNull(context, "context");

			Context = context;
			Request = new HttpListenerRequestAdapter(context.Request);
			Response = new HttpListenerResponseAdapter(context.Response);
			User = context.User;
			// Starts true, so by default whoever handles the request may close the response.
			CanCloseResponse = true;
		}

		/// <summary>
		/// Kept only for web socket upgrades; all other access goes through the adapters.
		/// </summary>
		[NotNull]
		HttpListenerContext Context { get; }

		/// <summary>
		/// Gets an incoming HTTP request.
		/// </summary>
		[NotNull]
		public Http.IHttpListenerRequest Request
		{
			get;
		}

		/// <summary>
		/// Gets an outgoing HTTP response.
		/// </summary>
		[NotNull]
		public Http.IHttpListenerResponse Response
		{
			get;
		}

		/// <summary>
		/// Gets the client identity asserted in the Authorization header, or <b>null</b> if no Authorization header was sent
		/// with the request.
		/// </summary>
		[CanBeNull]
		public IPrincipal User
		{
			get;
		}

		/// <summary>
		/// Gets value that defines whether request originator can close a response stream.
		/// </summary>
		public bool CanCloseResponse
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets value that defines whether request is executed asynchronously.
		/// </summary>
		public bool IsExecutingAsynchronously
		{
			get; set;
		}

		/// <summary>
		/// Gets representation of web socket associated with this.
		/// </summary>
		public IHttpListenerWebSocket WebSocket
		{
			get
			{
				// The adapter itself implements the web socket operations, so no separate object
				// is allocated.
				return this;
			}
		}

		/// <summary>
		/// Starts accepting web socket request.
		/// </summary>
		/// <param name="subProtocol">
		/// A string containing a supported WebSocket protocol version.
		/// </param>
		/// <returns>
		/// Context for web socket.
		/// </returns>
		async Task<WebSocketContext> IHttpListenerWebSocket.AccepAsync(string subProtocol)
		{
			// ConfigureAwait(false) lets the continuation run on any thread instead of the
			// caller's context. The listener rejects the upgrade for a request that is not a web
			// socket request.
			return await Context.AcceptWebSocketAsync(subProtocol).ConfigureAwait(false);
		}

		/// <summary>
		/// Starts accepting web socket request.
		/// </summary>
		/// <param name="subProtocol">
		/// A string containing a supported WebSocket protocol version.
		/// </param>
		/// <param name="keepAliveInterval">
		/// Client <see cref="TimeSpan"/>.
		/// </param>
		/// <returns>
		/// Context for web socket.
		/// </returns>
		async Task<WebSocketContext> IHttpListenerWebSocket.AcceptAsync(string subProtocol, TimeSpan keepAliveInterval)
		{
			return await Context.AcceptWebSocketAsync(subProtocol, keepAliveInterval).ConfigureAwait(false);
		}

		/// <summary>
		/// Starts accepting web socket request.
		/// </summary>
		/// <param name="subProtocol">
		/// A string containing a supported WebSocket protocol version.
		/// </param>
		/// <param name="receiveBufferSize">
		/// Buffer size for receive operation.
		/// </param>
		/// <param name="keepAliveInterval">
		/// Client <see cref="TimeSpan"/>.
		/// </param>
		/// <returns>
		/// Context for web socket.
		/// </returns>
		async Task<WebSocketContext> IHttpListenerWebSocket.AcceptAsync(string subProtocol, int receiveBufferSize, TimeSpan keepAliveInterval)
		{
			return await Context.AcceptWebSocketAsync(subProtocol, receiveBufferSize, keepAliveInterval).ConfigureAwait(false);
		}

		#region Nested Types

		/// <summary>
		/// Pass-through view of the listener request. Only QueryString keeps state of its own.
		/// </summary>
		private class HttpListenerRequestAdapter : IHttpListenerRequest
		{
			private System.Collections.Specialized.NameValueCollection _queryString;

			public HttpListenerRequestAdapter(HttpListenerRequest request)
			{
				Verify.Argument.IsNotNull(request, "request");

				Request = request;
			}

			[NotNull]
			protected HttpListenerRequest Request
			{
				get;
			}

			public System.Collections.Generic.IReadOnlyList<string> AcceptTypes
			{
				get
				{
					// This is the listener's own array, and it is null when the request has no
					// Accept header.
					return Request.AcceptTypes;
				}
			}

			public System.Text.Encoding ContentEncoding
			{
				get
				{
					return Request.ContentEncoding;
				}
			}

			public long ContentLength
			{
				get
				{
					return Request.ContentLength64;
				}
			}

			public string ContentType
			{
				get
				{
					return Request.ContentType;
				}
			}

			public CookieCollection Cookies
			{
				get
				{
					return Request.Cookies;
				}
			}

			public bool HasEntityBody
			{
				get
				{
					return Request.HasEntityBody;
				}
			}

			public System.Collections.Specialized.NameValueCollection Headers
			{
				get
				{
					return Request.Headers;
				}
			}

			public string HttpMethod
			{
				get
				{
					return Request.HttpMethod;
				}
			}

			public System.IO.Stream InputStream
			{
				get
				{
					return Request.InputStream;
				}
			}

			public bool IsAuthenticated
			{
				get
				{
					return Request.IsAuthenticated;
				}
			}

			public bool IsLocal
			{
				get
				{
					return Request.IsLocal;
				}
			}

			public bool IsSecureConnection
			{
				get
				{
					return Request.IsSecureConnection;
				}
			}

			public bool IsWebSocketRequest
			{
				get
				{
					return Request.IsWebSocketRequest;
				}
			}

			public bool KeepAlive
			{
				get
				{
					return Request.KeepAlive;
				}
			}

            public IPEndPoint LocalEndpoint
            {
                get
                {
                    return Request.LocalEndPoint;
                }
            }

            public IPEndPoint RemoteEndPoint
			{
				get
				{
					return Request.RemoteEndPoint;
				}
			}

			public Version ProtocolVersion
			{
				get
				{
					return Request.ProtocolVersion;
				}
			}

			public System.Collections.Specialized.NameValueCollection QueryString
			{
				get
				{
					// Parsed on first read and cached, so later reads return the same collection.
					// HttpUtility decodes the values, and a URL without a query gives an empty
					// collection.
					return _queryString ?? (_queryString = System.Web.HttpUtility.ParseQueryString(Url.Query));
				}
			}

			public string RawUrl
			{
				get
				{
					return Request.RawUrl;
				}
			}

			public Guid RequestTraceIdentifier
			{
				get
				{
					return Request.RequestTraceIdentifier;
				}
			}

			public string ServiceName
			{
				get
				{
					return Request.ServiceName;
				}
			}

			public Uri Url
			{
				get
				{
					return Request.Url;
				}
			}

			public Uri UrlReferrer
			{
				get
				{
					return Request.UrlReferrer;
				}
			}

			public string UserAgent
			{
				get
				{
					return Request.UserAgent;
				}
			}

			public string UserHostAddress
			{
				get
				{
					return Request.UserHostAddress;
				}
			}

			public string UserHostName
			{
				get
				{
					return Request.UserHostName;
				}
			}

			public System.Collections.Generic.IReadOnlyList<string> UserLanguages
			{
				get
				{
					return Request.UserLanguages;
				}
			}

			public X509Certificate2 GetClientCertificate()
			{
				return Request.GetClientCertificate();
			}

			public Task<X509Certificate2> GetClientCertificateAsync()
			{
				return Request.GetClientCertificateAsync();
			}
		}

		/// <summary>
		/// Pass-through view of the listener response, except that closing and aborting happen at
		/// most once.
		/// </summary>
		private class HttpListenerResponseAdapter : IHttpListenerResponse
		{
			public HttpListenerResponseAdapter(HttpListenerResponse response)
			{
				Verify.Argument.IsNotNull(response, "response");

				Response = response;
			}

			[NotNull]
			protected HttpListenerResponse Response
			{
				get;
			}

			public System.Text.Encoding ContentEncoding
			{
				get
				{
					return Response.ContentEncoding;
				}
				set
				{
					Response.ContentEncoding = value;
				}
			}

			public long ContentLength
			{
				get
				{
					return Response.ContentLength64;
				}
				set
				{
					Response.ContentLength64 = value;
				}
			}

			public string ContentType
			{
				get
				{
					return Response.ContentType;
				}
				set
				{
					Response.ContentType = value;
				}
			}

			public CookieCollection Cookies
			{
				get
				{
					return Response.Cookies;
				}
				set
				{
					Response.Cookies = value;
				}
			}

			public WebHeaderCollection Headers
			{
				get
				{
					return Response.Headers;
				}
				set
				{
					// Replaces the whole header collection rather than merging into it.
					Response.Headers = value;
				}
			}

			public bool KeepAlive
			{
				get
				{
					return Response.KeepAlive;
				}
				set
				{
					Response.KeepAlive = value;
				}
			}

			public System.IO.Stream OutputStream
			{
				get
				{
					return Response.OutputStream;
				}
			}

			public Version ProtocolVersion
			{
				get
				{
					return Response.ProtocolVersion;
				}
				set
				{
					Response.ProtocolVersion = value;
				}
			}

			public string RedirectLocation
			{
				get
				{
					return Response.RedirectLocation;
				}
				set
				{
					Response.RedirectLocation = value;
				}
			}

			public bool SendChunked
			{
				get
				{
					return Response.SendChunked;
				}
				set
				{
					Response.SendChunked = value;
				}
			}

			public int StatusCode
			{
				get
				{
					return Response.StatusCode;
				}
				set
				{
					Response.StatusCode = value;
				}
			}

			public string StatusDescription
			{
				get
				{
					return Response.StatusDescription;
				}
				set
				{
					Response.StatusDescription = value;
				}
			}

			public void Abort()
			{
				// After Abort or Close, both become no-ops. This lets a handler and its caller
				// both try to end the response.
				if (!this.IsDisposed)
				{
					Response.Abort();
					this.IsDisposed = true;
				}
			}

			public void Close()
			{
				if (!this.IsDisposed)
				{
					Response.Close();
					this.IsDisposed = true;
				}
			}

			public void Redirect(string url)
			{
				Response.Redirect(url);
			}

			public void AddHeader(string name, string value)
			{
				Response.AddHeader(name, value);
			}

			public void AppendCookie(Cookie cookie)
			{
				Response.AppendCookie(cookie);
			}

			public void AppendHeader(string name, string value)
			{
				Response.AppendHeader(name, value);
			}

			public void SetCookie(Cookie cookie)
			{
				Response.SetCookie(cookie);
			}

			/// <summary>
			/// Set only by Abort and Close; the other members do not consult it.
			/// </summary>
			public bool IsDisposed
			{
				get; private set;
			}
		}

		#endregion
	}
}
