using System.Net;

namespace Dalledor.Network.AsyncSocket
{
    /// <summary>
    /// The client side of the socket host: its connectors connect to servers, and each connection
    /// sends, receives and raises the host's events like the server's do.
    /// </summary>
    public sealed class SocketClient : BaseSocketConnectionHost
    {
        public SocketClient(int messageBufferSize) : base(messageBufferSize) {}

        /// <summary>
        /// Adds a connector to the remote end point; when a connect fails it tries again
        /// <paramref name="reconnectAttempts"/> times, <paramref name="reconnectAttemptInterval"/> ms apart.
        /// </summary>
        public SocketConnector AddConnector(string name, IPEndPoint remote, int reconnectAttempts = 0, int reconnectAttemptInterval = 5000)
        {
            CheckDisposedWithException();

            var result = new SocketConnector(this, name, remote, reconnectAttempts, reconnectAttemptInterval);

            AddCreater(result);

            return result;
        }

        internal override void BeginReconnect(ClientSocketConnection connection)
        {
            if (Disposed) return;

            var connector = connection.Creater as SocketConnector;

            BeginDisconnect(connection);

            connector?.ReconnectConnection(true, null);
        }

        internal override void BeginSendTo(BaseSocketConnection connection, byte[] buffer)
        {
            if (Disposed) return;

            BeginSend(connection, buffer);
        }

        internal override void BeginSendToAll(ServerSocketConnection connection, byte[] buffer, bool includeMe) {}
    }
}
