namespace Dalledor.Http
{
	using System;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.IO;
	using System.Net;
	using System.Security.Cryptography.X509Certificates;
	using System.Text;
	using System.Threading.Tasks;

	/// <summary>
	/// Incoming request.
	/// </summary>
	public interface IHttpListenerRequest
	{
		/// <summary>
		/// Gets MIME types accepted by the client.
		/// </summary>
		IReadOnlyList<string> AcceptTypes { get; }
		/// <summary>
		/// Gets content encoding of the request body.
		/// </summary>
		Encoding ContentEncoding { get; }
		/// <summary>
		/// Gets length of the request body, or -1 if it is unknown.
		/// </summary>
		long ContentLength { get; }
		/// <summary>
		/// Gets Content-Type header value.
		/// </summary>
		string ContentType { get; }
		/// <summary>
		/// Gets cookies sent with the request.
		/// </summary>
		CookieCollection Cookies { get; }
		/// <summary>
		/// Gets whether the request has a body.
		/// </summary>
		bool HasEntityBody { get; }
		/// <summary>
		/// Gets request headers.
		/// </summary>
		NameValueCollection Headers { get; }
		/// <summary>
		/// Gets HTTP method.
		/// </summary>
		string HttpMethod { get; }
		/// <summary>
		/// Gets stream of the request body.
		/// </summary>
		Stream InputStream { get; }
		/// <summary>
		/// Gets whether the client is authenticated.
		/// </summary>
		bool IsAuthenticated { get; }
		/// <summary>
		/// Gets whether the request is sent from the local computer.
		/// </summary>
		bool IsLocal { get; }
		/// <summary>
		/// Gets whether the connection is secure.
		/// </summary>
		bool IsSecureConnection { get; }
		/// <summary>
		/// Gets whether the request asks for a web socket connection.
		/// </summary>
		bool IsWebSocketRequest { get; }
		/// <summary>
		/// Gets whether the client asks to keep the connection alive.
		/// </summary>
		bool KeepAlive { get; }
		/// <summary>
		/// Gets server end point of the connection.
		/// </summary>
		IPEndPoint LocalEndpoint { get; }
		/// <summary>
		/// Gets client end point of the connection.
		/// </summary>
		IPEndPoint RemoteEndPoint { get; }
		/// <summary>
		/// Gets HTTP version of the request.
		/// </summary>
		Version ProtocolVersion { get; }
		/// <summary>
		/// Gets decoded query string parameters.
		/// </summary>
		NameValueCollection QueryString { get; }
		/// <summary>
		/// Gets URL as it was sent by the client.
		/// </summary>
		string RawUrl { get; }
		/// <summary>
		/// Gets request identifier.
		/// </summary>
		Guid RequestTraceIdentifier { get; }
		/// <summary>
		/// Gets service name of the request.
		/// </summary>
		string ServiceName { get; }
		/// <summary>
		/// Gets full request URL.
		/// </summary>
		Uri Url { get; }
		/// <summary>
		/// Gets Referer header value.
		/// </summary>
		Uri UrlReferrer { get; }
		/// <summary>
		/// Gets User-Agent header value.
		/// </summary>
		string UserAgent { get; }
		/// <summary>
		/// Gets server address the request is sent to.
		/// </summary>
		string UserHostAddress { get; }
		/// <summary>
		/// Gets Host header value.
		/// </summary>
		string UserHostName { get; }
		/// <summary>
		/// Gets languages accepted by the client.
		/// </summary>
		IReadOnlyList<string> UserLanguages { get; }

		/// <summary>
		/// Gets client certificate.
		/// </summary>
		/// <returns>Client certificate.</returns>
		X509Certificate2 GetClientCertificate();
		/// <summary>
		/// Gets client certificate.
		/// </summary>
		/// <returns>Client certificate.</returns>
		Task<X509Certificate2> GetClientCertificateAsync();
	}
}
