namespace Dalledor.Http
{
	/// <summary>
	/// HTTP request handler.
	/// </summary>
	public interface IHttpRequestHandler
	{
		/// <summary>
		/// Handles single incoming request from the client.
		/// The request passes through all filters before processing.
		/// No exception should leave this method.
		/// In case of unexpected error, 'Internal Server Error' status code is returned to the client.
		/// Unless specified as the response status code, 'OK' status code is treated as a default one.
		/// Response body is sent after the method completion.
		/// </summary>
		/// <param name="context">Request context. Contains request and response. Must not be <c>null</c>.</param>
		void Handle(IHttpListenerContext context);
	}
}
