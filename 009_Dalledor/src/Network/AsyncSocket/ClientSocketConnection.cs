using System.Net.Sockets;

namespace Dalledor.Network.AsyncSocket
{
    /// <summary>
    /// A connection opened by a <see cref="SocketConnector"/> of a <see cref="SocketClient"/>.
    /// </summary>
    internal sealed class ClientSocketConnection : BaseSocketConnection
    {
        internal ClientSocketConnection(
            BaseSocketConnectionHost host,
            BaseSocketConnectionCreater creater,
            Socket socket) : base(host, creater, socket) {}

        /// <summary>Closes this connection and has its connector connect again.</summary>
        public void BeginReconnect()
        {
            Host.BeginReconnect(this);
        }
    }
}
