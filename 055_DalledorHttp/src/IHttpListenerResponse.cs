namespace Dalledor.Http
{
	using System;
	using System.Net;
	using System.Text;

	/// <summary>
	/// Outgoing response.
	/// </summary>
	public interface IHttpListenerResponse
	{
		/// <summary>
		/// Gets or sets content encoding.
		/// </summary>
		Encoding ContentEncoding { get; set; }
		/// <summary>
		/// Gets or sets content length to send.
		/// By default, content length is filled with actual length of content stream.
		/// </summary>
		long ContentLength { get; set; }
		/// <summary>
		/// Gets or sets Content-Type header.
		/// </summary>
		string ContentType { get; set; }
		/// <summary>
		/// Gets or sets cookies to send.
		/// </summary>
		CookieCollection Cookies { get; set; }
		/// <summary>
		/// Gets or sets headers collections.
		/// </summary>
		WebHeaderCollection Headers { get; set; }
		/// <summary>
		/// Gets or sets whether connection is expected to keep alive.
		/// By default, this value is filled with value from <see cref="IHttpListenerRequest.KeepAlive"/>.
		/// </summary>
		bool KeepAlive { get; set; }
		/// <summary>
		/// Gets response output stream.
		/// In case of HEAD requests return <c>NULL</c>.
		/// </summary>
		System.IO.Stream OutputStream { get; }
		/// <summary>
		/// Gets or sets protocol version to send.
		/// By default, this value is filled with <see cref="IHttpListenerRequest.ProtocolVersion"/>.
		/// </summary>
		Version ProtocolVersion { get; set; }
		/// <summary>
		/// Gets or sets redirect location if redirect status code is set.
		/// This value is used as Location header value.
		/// </summary>
		string RedirectLocation { get; set; }
		/// <summary>
		/// Gets or sets whether content should be sent in chunks.
		/// Status code 304/100 always sets this flag to <c>false</c>.
		/// Content length is always sent explicitly.
		/// Instead, requests sets this flag to <c>false</c> and content length is evaluated explicitly in other scenarios.
		/// </summary>
		bool SendChunked { get; set; }
		/// <summary>
		/// Gets or sets status code.
		/// By default, OK (200) code is set.
		/// Following status codes are already defined and generate user-readable message bodies:
		/// <para>301/302/303(Redirect).</para>
		/// <para>400/401/403/404(Error).</para>
		/// <para>Other negative status codes are also interpreted as errors without a user-readable message body.</para>
		/// </summary>
		int StatusCode { get; set; }
		/// <summary>
		/// Gets or sets status description.
		/// By default, it is filled with <see cref="IHttpListenerRequest.HttpMethod"/> header value.
		/// </summary>
		string StatusDescription { get; set; }

		/// <summary>
		/// Gets whether response is already sent or disposed.
		/// </summary>
		bool IsDisposed { get; }

		/// <summary>
		/// Forcibly aborts response without closing connection.
		/// </summary>
		void Abort();
		/// <summary>
		/// Closes response and flushes content stream.
		/// </summary>
		void Close();
		/// <summary>
		/// Sends redirect response.
		/// </summary>
		/// <param name="url">Url to redirect to.</param>
		void Redirect(string url);

		/// <summary>
		/// Adds header value to headers collection.
		/// </summary>
		/// <param name="name">Header name.</param>
		/// <param name="value">Header value.</param>
		void AddHeader(string name, string value);
		/// <summary>
		/// Adds cookie.
		/// </summary>
		/// <param name="cookie">Cookie.</param>
		void AppendCookie(Cookie cookie);
		/// <summary>
		/// Adds header value to headers collection.
		/// </summary>
		/// <param name="name">Header name.</param>
		/// <param name="value">Header value.</param>
		void AppendHeader(string name, string value);
		/// <summary>
		/// Sets cookie to send to the client.
		/// </summary>
		/// <param name="cookie">Cookie.</param>
		void SetCookie(Cookie cookie);
	}
}
