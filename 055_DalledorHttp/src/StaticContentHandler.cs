using System;
using System.Net;
using Dalledor.Http.Content;

namespace Dalledor.Http
{
	/// <summary>
	/// Implements <see cref="IHttpRequestHandler" /> interface that provides functions for handling static content
	/// requests such as images, files, CSS, or script content.
	/// </summary>
	public class StaticContentHandler : HttpMethodRequestHandler
	{		
		/// <summary>
		/// Built once per handler; every GET and HEAD request reads its content through it.
		/// </summary>
		private readonly ContentCache _cache;

		/// <summary>
		/// Initializes a new instance of <see cref="StaticContentHandler" />.
		/// </summary>
		/// <param name="services">
		/// An underlying <see cref="IHttpHandlerServices" />.
		/// </param>
		/// <param name="contentSource">
		/// An underlying <see cref="IContentSource" />.
		/// </param>
		/// <param name="cacheControl">
		/// <see cref="CacheControl" /> value.
		/// </param>
		/// <param name="cacheConfiguration">
		/// <see cref="ContentCacheConfiguration" /> value.
		/// </param>
		/// <param name="compression">
		/// Specifies whether content compression should be applied.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <para>- or -</para>
		/// <para><paramref name="services" /> is <b>null</b>.</para>
		/// <para>- or -</para>
		/// <para><paramref name="contentSource" /> is <b>null</b>.</para>
		/// </exception>
		public StaticContentHandler(IHttpHandlerServices services, IContentSource contentSource,
			CacheControl cacheControl, ContentCacheConfiguration cacheConfiguration, ContentCompression compression)
			: base(services)
		{
			Verify.Argument.IsNotNull(contentSource, "contentSource");

			ContentSource = contentSource;
			CacheControl = cacheControl;
			Compression = compression;

			// Only Enabled gets the full encoder selector, while Default and Disabled both get the
			// default-only one. A null configuration falls back to
			// ContentCacheConfiguration.Default.
			_cache = new ContentCache(contentSource, compression == ContentCompression.Enabled
				? Services.ContentEncoderSelector : Services.ContentEncoderSelectorDefaultOnly,
				cacheConfiguration ?? ContentCacheConfiguration.Default);
		}

		/// <summary>
		/// Gets a source for static content handled.
		/// </summary>
		protected IContentSource ContentSource
		{
			get;
		}

		/// <summary>
		/// Cache control that defines 'Cache-Control' HTTP header value.
		/// </summary>
		protected CacheControl CacheControl
		{
			get;
		}

		/// <summary>
		/// Specifies whether content compression should be applied.
		/// </summary>
		protected ContentCompression Compression
		{
			get;
		}

		/// <summary>
		/// Writes common headers to given response.
		/// </summary>
		/// <param name="response">
		/// <see cref="IHttpListenerResponse" />.
		/// </param>
		private void WriteHeaders(IHttpListenerResponse response)
		{
			if (this.CacheControl != null)
			{
				response.SetCacheControl(this.CacheControl);
			}

			// Written for Default as well as Enabled, even though Default uses the default-only
			// encoder selector.
			if (this.Compression != ContentCompression.Disabled)
			{
				response.AddHeader("Vary", "Accept-Encoding");
			}
		}

		/// <summary>
		/// Tells the client to use cached content.
		/// </summary>
		/// <param name="response">
		/// <see cref="IHttpListenerResponse" />.
		/// </param>
		private void ReplyNotModified(IHttpListenerResponse response)
		{
			response.StatusCode = (int) HttpStatusCode.NotModified;
			// Closing here ends the reply without a body.
			response.Close();
		}

		/// <summary>
		/// Handles HTTP GET request, sends a static content.
		/// </summary>
		/// <param name="context">
		/// <see cref="IHttpListenerContext" />.
		/// </param>
		[HttpMethodHandler("GET", HttpStatusCode.OK)]
		protected virtual void HandleGet(IHttpListenerContext context)
		{
			IHttpListenerRequest request = context.Request;
			IHttpListenerResponse response = context.Response;

			IContent content = this._cache.GetContent(request);

			// Cache and Vary headers go on every reply, including 304, so they are set before
			// either branch.
			WriteHeaders(response);

			if (request.CanReplyNotModified(content.ContentMetadata))
			{
				// The 304 still carries the content headers, but no body follows.
				content.SendHeaders(response);
				ReplyNotModified(response);
			}
			else
			{
				content.Send(response);
				response.Close();
			}
		}

		/// <summary>
		/// Handles HTTP HEAD request, sends only headers of a response that would be sent for corresponding GET
		/// request.
		/// </summary>
		/// <param name="context">
		/// <see cref="IHttpListenerContext" />.
		/// </param>
		[HttpMethodHandler("HEAD", HttpStatusCode.OK)]
		protected virtual void HandleHead(IHttpListenerContext context)
		{
			IHttpListenerRequest request = context.Request;
			IHttpListenerResponse response = context.Response;

			IContent content = this._cache.GetContent(request);

			WriteHeaders(response);

			// Same headers as the matching GET, with no not-modified check and no body.
			content.SendHeaders(response);
			response.Close();
		}
	}
}
