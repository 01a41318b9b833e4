namespace Dalledor.Http
{
	using System;
	using System.Net.WebSockets;
	using System.Threading.Tasks;

	/// <summary>
	/// Web socket issued by the web socket handshake process.
	/// </summary>
	public interface IHttpListenerWebSocket
	{
		/// <summary>
		/// Obtains web socket context by accepting specific protocol in the WebSocket opening handshake.
		/// </summary>
		/// <param name="subProtocol">WebSocket sub protocol negotiated in the WebSocket opening handshake.</param>
		/// <returns>WebSocket context.</returns>
		Task<WebSocketContext> AccepAsync(string subProtocol);
		/// <summary>
		/// Obtains web socket context by accepting specific protocol in the WebSocket opening handshake.
		/// </summary>
		/// <param name="subProtocol">WebSocket sub protocol negotiated in the WebSocket opening handshake.</param>
		/// <param name="keepAliveInterval">Keep-alive interval.</param>
		/// <returns>WebSocket context.</returns>
		Task<WebSocketContext> AcceptAsync(string subProtocol, TimeSpan keepAliveInterval);
		/// <summary>
		/// Obtains web socket context by accepting specific protocol in the WebSocket opening handshake.
		/// </summary>
		/// <param name="subProtocol">WebSocket sub protocol negotiated in the WebSocket opening handshake.</param>
		/// <param name="receiveBufferSize">Receive buffer size.</param>
		/// <param name="keepAliveInterval">Keep-alive interval.</param>
		/// <returns>WebSocket context.</returns>
		Task<WebSocketContext> AcceptAsync(string subProtocol, Int32 receiveBufferSize, TimeSpan keepAliveInterval);
	}
}
