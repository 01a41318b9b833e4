/*
 * Server-side connection that can send to another connection through the host's BeginSendTo.
 */
using System.Net.Sockets;

namespace Dalledor.Network.AsyncSocket
{
    internal sealed class ServerSocketConnection : BaseSocketConnection, IServerSocketConnection
    {
      internal ServerSocketConnection(
            BaseSocketConnectionHost    host,
            BaseSocketConnectionCreater creater,
            Socket                      socket ) : base( host, creater, socket ) {}

      public void BeginSendTo( ISocketConnection connection, byte[] buffer )
      {
         // Throws InvalidCastException when the target is not a BaseSocketConnection.
         Host.BeginSendTo( (BaseSocketConnection) connection, buffer );
      }
    }
}
