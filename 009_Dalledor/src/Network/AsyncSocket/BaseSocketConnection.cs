/*
 * Holds the per-connection state that BaseSocketConnectionHost works on: the socket, an id drawn
 * from the host, the connected flag, the receive framing cursor and the outgoing write queue. The
 * Begin methods do no socket work themselves. Unless this object is disposed, they forward to the
 * host. Disposal closes the socket, and the host's disconnect callback triggers it after marking
 * the connection down.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Dalledor.Diagnostics.Logs;

namespace Dalledor.Network.AsyncSocket
{
    internal abstract class BaseSocketConnection : Disposable, ISocketConnection
    {
      public long Id { get { return _id; } }

      /// <summary>
      /// Reads false once the object is disposed, whatever the flag holds. The setter writes the
      /// flag under SyncConnected.
      /// </summary>
      public bool Connected { get { return ! Disposed && InternalConnected; } set { InternalConnected = value; } }

      /// <summary>
      /// Receive framing state that the host's ReadReceived updates. It holds the body length of
      /// the packet being assembled, and stays 0 until that packet's 4-byte header has been parsed.
      /// </summary>
      public int PacketSize { get; set; }

      /// <summary>
      /// Index in the receive buffer where the current packet's header starts.
      /// </summary>
      public int PacketOffset { get; set; }

      /// <summary>
      /// The host's disconnect callback holds this lock while it closes the connection and raises
      /// Disconnected.
      /// </summary>
      public object SyncConnected { get { return _syncConnected; } }

      protected BaseSocketConnectionHost Host { get { return _host; } }

      public BaseSocketConnectionCreater Creater { get { return _creater; } }

      public IPEndPoint LocalEndPoint { get { return (IPEndPoint) _socket.LocalEndPoint; } }

      public IPEndPoint RemoteEndPoint { get { return (IPEndPoint) _socket.RemoteEndPoint; } }

      internal Socket Socket { get { return _socket; } }


      /// <summary>
      /// Framed messages waiting while a send is outstanding. The host locks on this queue object
      /// itself.
      /// </summary>
      public Queue<MessageBuffer> WriteQueue { get { return _writeQueue; } }

      /// <summary>
      /// Cap on queued messages, where 0 means no limit.
      /// </summary>
      public int WriteQueueLenght { get; set; }

      /// <summary>
      /// True while a SendAsync is outstanding, so that BeginSend queues new messages instead of
      /// sending them.
      /// </summary>
      public bool WriteQueueHasItems { get; set; }

      protected BaseSocketConnection(
            BaseSocketConnectionHost    host,
            BaseSocketConnectionCreater creater,
            Socket                      socket) : this( host, creater, socket, null ) {}

      /// <summary>
      /// Host and socket are required. Creater may be null, which ToString allows for.
      /// </summary>
      protected BaseSocketConnection(
            BaseSocketConnectionHost    host,
            BaseSocketConnectionCreater creater,
            Socket                      socket,
            byte[]                      header )
      {
         Verify.Argument.IsNotNull( host, "host" );
         Verify.Argument.IsNotNull( socket, "socket" );

         _host   = host;
         _socket = socket;

         _creater = creater;
         _socket  = socket;

         // Ids come from a host-wide thread-safe counter, so they are unique within one host.
         _id = _host.CreateNewConnectionId();

         _writeQueue.Clear(); WriteQueueHasItems = false;
      }

      bool InternalConnected
      {
         get { lock( _syncConnected ) { return _connected;  } }

         set { lock( _syncConnected ) { _connected = value; } }
      }

      /// <summary>
      /// Closes the socket and drops the reference. Disposable runs this at most once.
      /// </summary>
      protected override void Dispose( bool finalizable )
      {
         if( _socket != null )
         {
            _socket.Close(); _socket = null;
         }

         base.Dispose( finalizable );
      }

      public override string ToString()
      {
         if( Disposed ) return "Disposed";

         var info = new StringBuilder();

         info.Append( string.Format( "Id={0} {1}<->{2}", _id, _socket.LocalEndPoint, _socket.RemoteEndPoint ) );

         if( _host    != null ) info.Append( string.Format( " Host={0}",    _host    ) );
         if( _creater != null ) info.Append( string.Format( " Creater={0}", _creater ) );

         return info.ToString();
      }

      /// <summary>
      /// After disposal these calls return silently instead of throwing.
      /// </summary>
      public void BeginSend( byte[] buffer )
      {
         if( ! Disposed ) Host.BeginSend( this, buffer );
      }

      public void BeginReceive()
      {
         if( ! Disposed ) Host.BeginReceive( this );
      }

      public void BeginDisconnect()
      {
         if( ! Disposed ) _host.BeginDisconnect( this );
      }

      bool _connected;

      readonly long _id;

      readonly BaseSocketConnectionHost _host;

      readonly BaseSocketConnectionCreater _creater;

      Socket _socket;

      readonly object _syncConnected = new object();

      readonly Queue<MessageBuffer> _writeQueue = new Queue<MessageBuffer>();

      readonly object _syncReadPending = new object();

      public object SyncReadPending { get { return _syncReadPending; } }

      /// <summary>
      /// BeginReceive sets this under SyncReadPending so that only one receive loop is started per
      /// connection.
      /// </summary>
      public bool ReadPending { get; set; }
    }
}
