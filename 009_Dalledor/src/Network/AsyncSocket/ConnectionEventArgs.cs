/*
 * Event data that carries the connection for the host's Connected and Disconnected events.
 */
using System;

namespace Dalledor.Network.AsyncSocket
{
  public class ConnectionEventArgs : EventArgs
  {
    public ConnectionEventArgs( ISocketConnection connection )
    {
      _connection = connection;
    }

    public ISocketConnection Connection { get { return _connection; } }


    readonly ISocketConnection _connection;
  }
}
