namespace Dalledor.Http
{
	using System.Security.Principal;

	/// <summary>
	/// Handler context of a request.
	/// Contains request, response, user and other information associated with the requester.
	/// </summary>
	public interface IHttpListenerContext
	{
		/// <summary>
		/// Gets the incoming request.
		/// </summary>
		IHttpListenerRequest Request { get; }
		/// <summary>
		/// Gets the outgoing response.
		/// </summary>
		IHttpListenerResponse Response { get; }
		/// <summary>
		/// Gets user principal associated with the request.
		/// If request has user session, user associated with the session is returned.
		/// Otherwise, guest principal is returned.
		/// </summary>
		IPrincipal User { get; }
		/// <summary>
		/// Gets web socket of the request.
		/// </summary>
		IHttpListenerWebSocket WebSocket { get; }

		/// <summary>
		/// Connection is correctly closed by default and response stream is first flushed.
		/// However, a request can restrict the service to close connection and, thus, the client should close connection explicitly.
		/// It is used in CONNECT method.
		/// If request is executed asynchronously via <see cref="IHttpListenerContext.IsExecutingAsynchronously"/>, connection closing is also restricted.
		/// </summary>
		bool CanCloseResponse { get; set; }
		/// <summary>
		/// Determines whether request is executed asynchronously outside request handler method.
		/// In such scenario, connection is never closed.
		/// </summary>
		bool IsExecutingAsynchronously { get; set; }
	}
}
