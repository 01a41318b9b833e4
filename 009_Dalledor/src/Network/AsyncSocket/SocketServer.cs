/*
 * Connection host whose creaters are listeners made by AddListener. Sending to one connection goes
 * straight to the host's framed BeginSend. Reconnect and send-to-all do nothing on this host.
 */
using System.Net;
using System.Net.Sockets;

namespace Dalledor.Network.AsyncSocket
{
    public sealed class SocketServer : BaseSocketConnectionHost
    {
        public SocketServer( int messageBufferSize ) : base( messageBufferSize ) {}

        /// <summary>
        /// Registers the listener as a creater without starting it. Start starts only the listeners
        /// added before it was called.
        /// </summary>
        public SocketListener AddListener( string name, IPEndPoint local )
        {
            CheckDisposedWithException();

            var result = new SocketListener( this, name, local );

            AddCreater( result );

            return result;
        }
        internal override void BeginReconnect( ClientSocketConnection connection ) {}

        internal override void BeginSendTo( BaseSocketConnection connection, byte[] buffer )
        {
            if( Disposed ) return;

            BeginSend( connection, buffer );
        }

        internal override void BeginSendToAll( ServerSocketConnection connection, byte[] buffer, bool includeMe ) { }
    }
}
