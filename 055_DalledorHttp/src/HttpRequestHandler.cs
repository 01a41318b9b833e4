using System.Security.Principal;

namespace Dalledor.Http
{
	/// <summary>
	/// Implements default <see cref="IHttpRequestHandler" /> behavior.
	/// </summary>
	public abstract class HttpRequestHandler : IHttpRequestHandler
	{
		/// <summary>
		/// Processes given HTTP request.
		/// </summary>
		/// <param name="request">
		/// Original <see cref="IHttpListenerRequest" />.
		/// </param>
		/// <param name="response">
		/// Original <see cref="IHttpListenerResponse" />.
		/// </param>
		/// <param name="user">
		/// Original <see cref="IPrincipal" />.
		/// </param>
		protected abstract void Handle(IHttpListenerRequest request, IHttpListenerResponse response, IPrincipal user);

		/// <summary>
		/// Processes given HTTP request.
		/// </summary>
		/// <param name="context">
		/// Original <see cref="IHttpListenerContext" />.
		/// </param>
		public void Handle(IHttpListenerContext context)
		{
			// Null context is rejected before any member is read; the split lets subclasses work
			// with request, response and user without holding the context itself.
			Verify.Argument.IsNotNull(context, "context");

			this.Handle(context.Request, context.Response, context.User);
		}
	}
}
