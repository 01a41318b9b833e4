namespace Dalledor.Http
{
	/// <summary>
	/// Session id provider and registrar.
	/// </summary>
	public interface ISessionIdProvider
	{
		/// <summary>
		/// Gets session id from request.
		/// </summary>
		/// <param name="request">Incoming request.</param>
		/// <returns>Session id or <c>NULL</c>.</returns>
		string GetSessionId(IHttpListenerRequest request);
		/// <summary>
		/// Sets session id to response.
		/// </summary>
		/// <param name="response">Outgoing response.</param>
		/// <param name="sessionId">Session id or <c>NULL</c> if session id was removed.</param>
		void SetSessionId(IHttpListenerResponse response, string sessionId);
	}
}
