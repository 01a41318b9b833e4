/*
 * Runs framed, asynchronous socket I/O for a set of connections and the creaters that produce
 * them, raising the Connected, Disconnected, Received, Sent and Exception events. Each outgoing
 * message gets a 4-byte length prefix. BeginSend keeps one SendAsync outstanding per connection
 * and parks the rest in the connection's WriteQueue until the thread-pool callback drains it.
 * BeginReceive starts a per-connection receive loop whose callback reassembles packets in one
 * reused buffer and re-arms ReceiveAsync. The disconnect callback closes, disposes and unregisters
 * a connection, and the last removal releases Stop, which disconnects connections before stopping
 * creaters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Dalledor.Diagnostics.Logs;

namespace Dalledor.Network.AsyncSocket
{
  public abstract class BaseSocketConnectionHost : Disposable, ISocketConnectionHost
  {
    /// <summary>
    /// Each packet starts with an Int32 body length, written by BitConverter.GetBytes and read back
    /// by BitConverter.ToInt32, both in the machine's byte order.
    /// </summary>
    private const int PACKET_HEADER_SIZE = 4;

    public bool Running { get { return ! Disposed && _running; } }

    /// <summary>
    /// The receive buffer is the requested body capacity plus the header, so a body of exactly
    /// messageBufferSize bytes fits. For example, 100 gives a 104-byte buffer.
    /// </summary>
    protected BaseSocketConnectionHost( int messageBufferSize ) { _messageBufferSize = messageBufferSize + PACKET_HEADER_SIZE; }

    internal abstract void BeginReconnect( ClientSocketConnection connection );

    internal abstract void BeginSendToAll( ServerSocketConnection connection, byte[] buffer, bool includeMe );

    internal abstract void BeginSendTo( BaseSocketConnection connectionTo, byte[] buffer );

    /// <summary>
    /// Both wait events are set before being closed, so a thread blocked in StopConnections or
    /// StopCreators is released. The registries are then cleared without disconnecting or stopping
    /// their members.
    /// </summary>
    protected override void Dispose( bool finalizable )
    {
      _waitConnectionsDisposing.Set(); _waitConnectionsDisposing.Close();
      _waitCreatersDisposing.   Set(); _waitCreatersDisposing.Close();

      _connections.Clear();
      _creaters.   Clear();

      base.Dispose( finalizable );
    }

    /// <summary>
    /// The field starts at 1000, so the first id handed out is 1001.
    /// </summary>
    internal long CreateNewConnectionId()
    {
        return Interlocked.Increment( ref _connectionId );
    }

    /// <summary>
    /// Starts only the creaters registered at this moment, then marks the host running. Throws
    /// ObjectDisposedException after disposal.
    /// </summary>
    public virtual void Start()
    {
      CheckDisposedWithException();

      StartCreators();

      _running = true;
    }

    /// <summary>
    /// Connections are stopped first, and that step waits for their disconnect callbacks. Creaters
    /// are stopped next. Each step blocks until its registry is empty.
    /// </summary>
    public virtual void Stop()
    {
      if( Disposed ) return;

      StopConnections();
      StopCreators();

      _running = false;
    }

    public IEnumerable<ISocketConnection> GetConnections() { return GetSocketConnections().Cast<ISocketConnection>(); }

    public ISocketConnection GetConnection( long connectionId ) { return GetSocketConnection( connectionId ); }

    /// <summary>
    /// Returns an array copied under the read lock, so callers can enumerate it while other threads
    /// add or remove connections.
    /// </summary>
    internal IEnumerable<BaseSocketConnection> GetSocketConnections()
    {
      CheckDisposedWithException();

      _syncConnections.EnterReadLock();

      try
      {
        return _connections.Values.ToArray();
      }
      finally
      {
        _syncConnections.ExitReadLock();
      }
    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException for an unknown id instead of returning
    /// null.
    /// </summary>
    internal BaseSocketConnection GetSocketConnection( long connectionId )
    {
      CheckDisposedWithException();

      _syncConnections.EnterReadLock();

      try
      {
        return _connections[ connectionId ];
      }
      finally
      {
        _syncConnections.ExitReadLock();
      }
    }

    /// <summary>
    /// The event is reset before the snapshot is taken, so the signal that RemoveSocketConnection
    /// sends when it empties the map is the one awaited. With no connections this returns at once,
    /// because nothing would set the event.
    /// </summary>
    protected void StopConnections()
    {
      if( Disposed ) return;

      _waitConnectionsDisposing.Reset();

      IEnumerable<ISocketConnection> connections = GetConnections();

      if( ! connections.Any() ) return;

      int loopIdx = 0;

      foreach( ISocketConnection connection in connections )
      {
        connection.BeginDisconnect();

        Utility.LoopSleep( ref loopIdx );
      }

      // Blocks with no timeout until BeginDisconnectCallbackAsync removes the last connection.
      _waitConnectionsDisposing.WaitOne( Timeout.Infinite, false );
    }

      /// <summary>
      /// Adding an id that is already present makes Dictionary.Add throw ArgumentException. After
      /// disposal the call does nothing.
      /// </summary>
      internal void AddSocketConnection( BaseSocketConnection connection )
    {
      Verify.Argument.IsNotNull( connection, "connection" );

      if( Disposed ) return;

      _syncConnections.EnterWriteLock();

      try
      {
        _connections.Add( connection.Id, connection );
      }
      finally
      {
        _syncConnections.ExitWriteLock();
      }
    }

    internal void RemoveSocketConnection( BaseSocketConnection connection )
    {
      Verify.Argument.IsNotNull( connection, "connection" );

      if( Disposed ) return;

      _syncConnections.EnterWriteLock();

      try
      {
        _connections.Remove( connection.Id );
      }
      finally
      {
        // This runs in finally while the write lock is still held, so no concurrent add can slip
        // in between the removal and the signal that releases StopConnections.
        if( ! _connections.Any() ) _waitConnectionsDisposing.Set();

        _syncConnections.ExitWriteLock();
      }
    }

    /// <summary>
    /// Only raises Connected, and FireOnConnected skips connections not marked connected, so
    /// Connected must be set true before this call.
    /// </summary>
    internal virtual void InitializeConnection( BaseSocketConnection connection )
    {
      Verify.Argument.IsNotNull( connection, "connection" );

      if( Disposed ) return;

      FireOnConnected( connection );
    }

    /// <summary>
    /// The connection is marked down first, so send and receive callbacks stop acting on it. Then
    /// only the sending side is shut down. The socket itself is closed later by DisposeConnection.
    /// </summary>
    internal void CloseConnection( BaseSocketConnection connection )
    {
      Verify.Argument.IsNotNull( connection, "connection" );

      if( Disposed ) return;

      connection.Connected = false;

      if( connection.Socket.Connected ) connection.Socket.Shutdown( SocketShutdown.Send );
    }

    // May be called repeatedly
    internal void DisposeConnection( BaseSocketConnection connection )
    {
      Verify.Argument.IsNotNull( connection, "connection" );

      if( Disposed ) return;

      connection.Dispose();
    }

    protected IEnumerable<BaseSocketConnectionCreater> GetSocketCreators()
    {
      CheckDisposedWithException();

      // The copy is made under the list's own lock, so Start and Stop can iterate while
      // RemoveCreater changes the list.
      lock( _creaters ) return _creaters.ToArray();
    }

    protected void AddCreater( BaseSocketConnectionCreater creater )
    {
      Verify.Argument.IsNotNull( creater, "creater" );

      if( Disposed ) return;

      lock( _creaters ) _creaters.Add( creater );
    }

    protected void RemoveCreater( BaseSocketConnectionCreater creater )
    {
      Verify.Argument.IsNotNull( creater, "creater" );

      if( Disposed ) return;

      lock( _creaters )
      {
        _creaters.Remove( creater );

        // The emptiness check shares the lock with the removal. When the list becomes empty, it
        // releases the wait in StopCreators.
        if( ! _creaters.Any() ) _waitCreatersDisposing.Set();
      }
    }

    void StartCreators()
    {
      int loopIdx = 0;

      foreach( BaseSocketConnectionCreater creater in GetSocketCreators() )
      {
        creater.Start();

        Utility.LoopSleep( ref loopIdx );
      }
    }

    /// <summary>
    /// The emptiness check comes before Reset, so with no creaters the event is left as it was. If
    /// a creater's Stop throws, that creater is still removed and disposed in finally, then the
    /// exception propagates and later creaters are not stopped.
    /// </summary>
    protected void StopCreators()
    {
      if( Disposed ) return;

      IEnumerable<BaseSocketConnectionCreater> creaters = GetSocketCreators();

      if( ! creaters.Any() ) return;

      _waitCreatersDisposing.Reset();

      int loopIdx = 0;

      foreach( BaseSocketConnectionCreater creater in creaters )
      {
        try { creater.Stop(); }
        finally
        {
          RemoveCreater( creater ); creater.Dispose();

          Utility.LoopSleep( ref loopIdx );
        }
      }

      // RemoveCreater runs synchronously for each creater, so this event is normally already set
      // when the wait begins.
      _waitCreatersDisposing.WaitOne( Timeout.Infinite, false );
    }

      /// <summary>
      /// Drops empty buffers, calls on a disposed host and connections not marked connected,
      /// logging a warning only in the last case.
      /// </summary>
      internal void BeginSend( BaseSocketConnection connection, byte[] buffer )
      {
         Verify.Argument.IsNotNull( connection, "connection" );
         Verify.Argument.IsNotNull( buffer, "buffer" );

         if( buffer.Length == 0 ) return;

         if( Disposed ) return;

         if( ! connection.Connected )
         {
            Log.WarnFormat( "Send data for nonactive connection!" );
            return;
         }

         byte[] buff = null;

         try
         {
            bool async = true;

            // A frame is the length followed by the body. For example, a 10-byte message becomes
            // 14 bytes whose first four hold the value 10.
            byte[] lenBytes = BitConverter.GetBytes( buffer.Length );

            buff = new byte[ lenBytes.Length + buffer.Length ];

            Buffer.BlockCopy( lenBytes, 0, buff,             0,              lenBytes.Length );
            Buffer.BlockCopy( buffer,   0, buff, lenBytes.Length, buffer.Length              );

            var args = new SocketAsyncEventArgs();

            args.Completed += BeginSendCallbackAsync;


            #region lockWriteQueue.......................................................

               lock( connection.WriteQueue )
               {
                  // While a send is outstanding, new frames are queued instead of starting a
                  // second SendAsync, so frames leave in the order they were submitted.
                  if( connection.WriteQueueHasItems )
                  {
                     // With a limit of 5, a message is accepted while 0 to 4 are queued, and the
                     // sixth is dropped with a warning.
                     if( connection.WriteQueueLenght == 0 || connection.WriteQueue.Count < connection.WriteQueueLenght )
                     {
                        MessageBuffer msg = new MessageBuffer( buff, buff.Length );

                        connection.WriteQueue.Enqueue( msg );

                        Log.DebugFormat( "Cообщение помещено в очередь [len={0}, size={1}:{2}].", connection.WriteQueue.Count, buff.Length, connection );
                     }
                     else
                     {
                        Log.WarnFormat( "Очередь перполнена! Сообщение откинуто!  [len={0}:{1}].", connection.WriteQueue.Count, connection );
                     }
                  }
                  else
                  {
                     // SendAsync returns false when it completed synchronously. In that case
                     // Completed is not raised, so the callback is invoked by hand below.
                     args.SetBuffer( buff, 0, buff.Length ); args.UserToken = connection; async = connection.Socket.SendAsync( args );

                     // The flag is set even after a synchronous completion. The callback clears it
                     // only when it finds the queue empty.
                     connection.WriteQueueHasItems = true;
                  }
               }

            #endregion

            buff = null;

            if( ! async )
            {
               BeginSendCallbackAsync( this, args );
            }
         }
         catch( SocketException exc )
         {
            // Errors that mean the link is gone become a disconnect. Any other socket error goes
            // to the Exception event. The same split is used in every send and receive path below.
            if( exc.SocketErrorCode == SocketError.ConnectionReset  ||
                exc.SocketErrorCode == SocketError.ConnectionAborted||
                exc.SocketErrorCode == SocketError.NotConnected     ||
                exc.SocketErrorCode == SocketError.Shutdown         ||
                exc.SocketErrorCode == SocketError.Disconnecting )
            {
                connection.BeginDisconnect();
            }
            else
            {
                FireOnException( connection, exc );
            }
         }
         catch( Exception ee )
         {
            FireOnException( connection, ee );
         }
      }

      private void BeginSendCallbackAsync( object sender, SocketAsyncEventArgs e )
      {
          // Completion work is moved to a pool thread. Event handlers then run off the I/O
          // completion thread, and a synchronous completion does not recurse on the caller's
          // stack.
          ThreadPool.QueueUserWorkItem( BeginSendCallbackAsyncP, e );
      }

      private void BeginSendCallbackAsyncP( object state )
      {
         if( Disposed ) return;

         var args = (SocketAsyncEventArgs) state;

         // Detaches the sent buffer so this SocketAsyncEventArgs can be reused for the next queued
         // message.
         args.SetBuffer( null, 0, 0 );


        var connection = (BaseSocketConnection) args.UserToken;

        bool async   = true;

        try
        {
          if( connection.Connected )
          {
             if( args.SocketError == SocketError.Success )
             {
               // Sent carries only the connection, with no payload.
               FireOnSent( connection );
             }
             else if(
                      args.SocketError == SocketError.ConnectionReset  || // Общая ошибка связи с
                      args.SocketError == SocketError.NotConnected     ||
                      args.SocketError == SocketError.Shutdown         ||
                      args.SocketError == SocketError.ConnectionAborted||
                      args.SocketError == SocketError.Disconnecting )
             {
               connection.BeginDisconnect();
             }
             else
             {
                FireOnException( connection, new SocketException( (int) args.SocketError ) );
             }

             if( async )
             {
                bool syncSent = true;

                if( connection.Connected )
                {
                  // The flag is cleared only here, under the queue lock and only when the queue is
                  // empty. Any message BeginSend enqueues while the flag is true is therefore
                  // picked up by this drain loop.
                  lock( connection.WriteQueue )
                  {
                      if( connection.WriteQueue.Any() )
                      {
                         MessageBuffer msg = connection.WriteQueue.Dequeue();

                          args.SetBuffer( msg.Buffer, 0, msg.Count ); args.UserToken = connection; syncSent = connection.Socket.SendAsync( args );

                          Log.DebugFormat( "Сообщение послано из очереди [len={0}].", connection.WriteQueue.Count );
                      }
                      else
                      {
                         connection.WriteQueueHasItems = false;
                      }
                  }

                  // A synchronous completion goes back through the pool, which keeps the drain
                  // moving one message at a time.
                  if( ! syncSent ) BeginSendCallbackAsync( this, args );
               }
             }
          }
        }
        catch( SocketException exc )
        {
          if( exc.SocketErrorCode == SocketError.ConnectionReset  ||
              exc.SocketErrorCode == SocketError.ConnectionAborted||
              exc.SocketErrorCode == SocketError.NotConnected     ||
              exc.SocketErrorCode == SocketError.Shutdown         ||
              exc.SocketErrorCode == SocketError.Disconnecting )
          {
              connection.BeginDisconnect();
          }
          else
          {
              FireOnException( connection, exc );
          }
        }
        catch( Exception ee )
        {
            FireOnException( connection, ee );
        }
      }

      /// <summary>
      /// Only the first call per connection starts a loop. After that, ReadFromConnection re-arms
      /// the same args after each read.
      /// </summary>
      internal void BeginReceive( BaseSocketConnection connection )
      {
        Verify.Argument.IsNotNull( connection, "connection" );

        if( Disposed ) return;

        if( ! connection.Connected )
        {
          Log.WarnFormat( "Попытка приема данных из неустановленного соединения!" );
          return;
        }

        byte[] buff = null;

        try
        {
          var args = new SocketAsyncEventArgs();

          args.Completed += BeginReadCallbackAsync;

          args.UserToken = connection;

          bool async = true;

          lock( connection.SyncReadPending )
          {
            if( ! connection.ReadPending )
            {
              // One buffer per connection stays attached to args for the whole loop and holds
              // partly received packets between reads.
              buff = new byte[ _messageBufferSize ];

              args.SetBuffer( buff, 0, buff.Length );

              async = connection.Socket.ReceiveAsync( args );

              connection.ReadPending = true;
            }
          }

          if( ! async )
          {
            BeginReadCallbackAsync( this, args );
          }

          buff = null;
        }
        catch( SocketException exc )
        {
          if( exc.SocketErrorCode == SocketError.ConnectionReset  ||
              exc.SocketErrorCode == SocketError.NotConnected     ||
              exc.SocketErrorCode == SocketError.ConnectionAborted||
              exc.SocketErrorCode == SocketError.Shutdown         ||
              exc.SocketErrorCode == SocketError.Disconnecting )
          {
              connection.BeginDisconnect();
          }
          else
          {
              FireOnException( connection, exc );
          }
        }
        catch( Exception ee )
        {
            FireOnException( connection, ee );
        }
      }

      private void BeginReadCallbackAsync( object sender, SocketAsyncEventArgs args )
      {
          ThreadPool.QueueUserWorkItem( BeginReadCallbackAsyncP, args );
      }

      private void BeginReadCallbackAsyncP( object state )
      {
         if( Disposed ) return;

         var args = (SocketAsyncEventArgs) state;

         var connection = (BaseSocketConnection) args.UserToken;

         try
         {
           if( connection.Connected )
           {
             if( args.SocketError == SocketError.Success )
             {
               // Success with 0 bytes transferred is how the peer signals an orderly close, so it
               // becomes a disconnect.
               if( args.BytesTransferred != 0 ) ReadFromConnection( connection, args );

               else                             connection.BeginDisconnect();
             }
             else if(
                      args.SocketError == SocketError.ConnectionReset  || // Общая ошибка связи с
                      args.SocketError == SocketError.NotConnected     ||
                      args.SocketError == SocketError.Shutdown         ||
                      args.SocketError == SocketError.ConnectionAborted||
                      args.SocketError == SocketError.Disconnecting )
             {
               connection.BeginDisconnect();
             }
             else
             {
                FireOnException( connection, new SocketException( (int) args.SocketError ) );
             }
           }
         }
         catch( SocketException exc )
         {
            if( exc.SocketErrorCode == SocketError.ConnectionReset ||
                exc.SocketErrorCode == SocketError.NotConnected    ||
                exc.SocketErrorCode == SocketError.Shutdown        ||
                exc.SocketErrorCode == SocketError.ConnectionAborted||
                exc.SocketErrorCode == SocketError.Disconnecting )
            {
                connection.BeginDisconnect();
            }
            else
            {
                FireOnException( connection, exc );
            }
         }
         catch( Exception ee )
         {
             FireOnException( connection, ee );
         }

         try
         {
           // The receive loop ends once the connection is down. The handler is unhooked and args
           // released so they no longer refer to the connection.
           if( connection != null && ! connection.Connected )
           {
             try { args.Completed -= BeginReadCallbackAsync; } catch( Exception ) {}

             args.UserToken = null;

             args.SetBuffer( new byte[ 0 ], 0, 0);

             args.Dispose();
           }
         }
         catch( Exception exc )
         {
            Log.Info("BaseSocketConnectionHost.BeginReadCallbackAsyncP - clear args", exc );
         }
      }

      /// <summary>
      /// Parsing runs under a lock on the connection object. The next ReceiveAsync is issued only
      /// while the connection is up, and only after ReadReceived has set the buffer window it will
      /// fill.
      /// </summary>
      private void ReadFromConnection( BaseSocketConnection connection, SocketAsyncEventArgs args )
      {
         lock( connection )
         {
            ReadReceived( connection, args, args.BytesTransferred );
         }

         if( connection.Connected && ! connection.Socket.ReceiveAsync( args ) )
         {
            BeginReadCallbackAsync( this, args );
         }
      }

      /// <summary>
      /// Reassembles packets in place. PacketOffset marks the current header in args.Buffer,
      /// PacketSize holds its body length (0 until parsed), and args.Offset plus readBytes shows
      /// how much has arrived. Each call does one of three things: emits a complete packet and
      /// recurses on any leftover, moves a partial packet to the buffer start, or narrows the next
      /// receive to the bytes still missing.
      /// </summary>
      private void ReadReceived( BaseSocketConnection connection, SocketAsyncEventArgs args, int readBytes )
      {
         CheckNewPacket( connection, args, readBytes );

         // Bytes of the current packet held so far, header included. For example, PacketOffset 0,
         // args.Offset 0 and 30 new bytes give 30.
         int packetSize = args.Offset - connection.PacketOffset + readBytes;

         int buffLen = args.Buffer.Length;

         int nextPacketSize;

         // With PacketSize 10 and 30 bytes held, 14 bytes belong to this packet and 16 to the next
         // one.
         if( packetSize >= ( PACKET_HEADER_SIZE + connection.PacketSize ) ) // Приняли данные
         {
            nextPacketSize = packetSize - ( PACKET_HEADER_SIZE + connection.PacketSize ); // Плюсик за заголовок сообщения (4 байта)

            ProcessPacket( connection, args.Buffer );


            if( nextPacketSize == 0 ) // Данные пакета собраны полностью
            {
               connection.PacketOffset = 0;
               connection.PacketSize   = 0;

               // Nothing is left over, so the next receive may fill the whole buffer from index 0.
               args.SetBuffer( 0, buffLen );

               return;
            }

            // The next packet starts right after this one, at 0 + 4 + 10 = 14. The zero-length
            // window makes the recursive call see args.Offset equal to PacketOffset, so packetSize
            // becomes exactly the leftover 16.
            connection.PacketOffset = args.Offset + PACKET_HEADER_SIZE + connection.PacketSize; // Следующий пакет
            connection.PacketSize   = 0;

            args.SetBuffer( connection.PacketOffset, 0 );

            // Recursion handles any number of packets contained in one receive.
            ReadReceived( connection, args, nextPacketSize );

            return;
         }

         if( connection.PacketOffset + ( PACKET_HEADER_SIZE + connection.PacketSize ) > buffLen ) // Данных недостаточно и пакет
         {                                                                                        // в конец буфера не влезает
            // Перемонтируем буфер, сдвигаем в начало и дочитываем оставшуюся часть пакета

            Buffer.BlockCopy( args.Buffer, connection.PacketOffset, args.Buffer, 0, packetSize );

            connection.PacketOffset = 0;

            // For example, in a 104-byte buffer, 14 bytes held at PacketOffset 90 of a packet
            // claiming a 50-byte body give 90 + 54 > 104. Those 14 bytes move to index 0, and the
            // next receive fills indexes 14 to 103.
            args.SetBuffer( packetSize, buffLen - packetSize );

            return;
         }

         // Otherwise the next receive asks for exactly the missing bytes, so it never runs into
         // the following packet. For example, a 20-byte body with 16 bytes held at PacketOffset 14
         // gives 24 - 16 = 8 bytes at index 30. With PacketSize still 0, this requests the rest of
         // a split header.
         nextPacketSize = ( PACKET_HEADER_SIZE + connection.PacketSize ) - packetSize;

         args.SetBuffer( connection.PacketOffset + packetSize, nextPacketSize );
      }

      /// <summary>
      /// The body is copied out before Received is raised, because later reads overwrite the shared
      /// receive buffer.
      /// </summary>
      private void ProcessPacket( BaseSocketConnection connection, byte[] buffer )
      {
         var packet = new byte[ connection.PacketSize ];

         Buffer.BlockCopy( buffer, connection.PacketOffset + PACKET_HEADER_SIZE, packet, 0, packet.Length );

         FireOnReceived( connection, packet );
      }

      /// <summary>
      /// Parses the length only when no packet is in progress and all 4 header bytes are present.
      /// With fewer, PacketSize stays 0 and ReadReceived requests the rest of the header.
      /// </summary>
      private static void CheckNewPacket( BaseSocketConnection connection, SocketAsyncEventArgs args, int readBytes )
      {
         if( connection.PacketSize != 0 ) return;

         if( args.Offset - connection.PacketOffset + readBytes < PACKET_HEADER_SIZE )
         {
            Log.WarnFormat( "Неполный заголовок: {0} байт.", readBytes );
            return;
         }

         connection.PacketSize = BitConverter.ToInt32( args.Buffer, connection.PacketOffset );

         // This exception and the one below leave ReadFromConnection before the next ReceiveAsync
         // is issued. BeginReadCallbackAsyncP then reports them through FireOnException.
         if( connection.PacketSize <= 0 )
         {
           throw new InvalidOperationException( string.Format( "Размер пакета == {0}", connection.PacketSize ) );
         }

         int buffLen = args.Buffer.Length;

         // The largest body accepted is the buffer length minus 4, for example 100 for a 104-byte
         // buffer.
         if( connection.PacketSize > buffLen - PACKET_HEADER_SIZE )
         {
           Log.ErrorFormat( "Размер пакета [{0}] превышает размер буфера [{1}]", (long) PACKET_HEADER_SIZE + connection.PacketSize, buffLen );

           throw new InvalidOperationException( string.Format( "Размер пакета [{0}] превышает размер буфера [{1}]", (long) PACKET_HEADER_SIZE + connection.PacketSize, buffLen ) );
         }
      }

      internal void BeginDisconnect( BaseSocketConnection connection )
      {
         Verify.Argument.IsNotNull( connection, "connection" );

         if( Disposed ) return;

         // Once CloseConnection has marked the connection down, repeated requests stop here.
         if( ! connection.Connected ) return;

         try
         {
            var args = new SocketAsyncEventArgs();

            args.Completed += BeginDisconnectCallbackAsync;

            args.UserToken = connection;

            // A synchronous completion does not raise Completed, so the callback is run directly.
            if( ! connection.Socket.DisconnectAsync( args ) ) BeginDisconnectCallbackAsync( this, args );
         }
         catch( Exception exc )
         {
           FireOnException( connection, exc );
         }
      }

      /// <summary>
      /// Runs on the completion thread, not through the pool. Disposal and removal are in finally,
      /// so even a throwing Disconnected handler still unregisters the connection and can release
      /// StopConnections.
      /// </summary>
      private void BeginDisconnectCallbackAsync( object sender, SocketAsyncEventArgs async )
      {
         if( Disposed ) return;

         var connection = (BaseSocketConnection) async.UserToken;

         try
         {
           if( connection.Connected )
           {
              lock( connection.SyncConnected )
              {
                 CloseConnection( connection ); FireOnDisconnected( connection );
              }
           }
         }
         finally
         {
           DisposeConnection( connection ); RemoveSocketConnection( connection );
         }

         try
         {
            if( async != null )
            {
               async.Completed -= BeginDisconnectCallbackAsync; async.UserToken = null; async.Dispose();
            }
         }
         catch( Exception )
         {
         }
      }

      public event EventHandler<ConnectionEventArgs> Connected;

      public event EventHandler<ConnectionEventArgs> Disconnected;

      public event EventHandler<MessageEventArgs   > Received;

      public event EventHandler<MessageEventArgs   > Sent;

      public event EventHandler<ExceptionEventArgs > Exception;

      void FireOnConnected( BaseSocketConnection connection )
      {
         Verify.Argument.IsNotNull( connection, "connection" );

         if( Disposed ) return;

         if( ! connection.Connected ) return;

         // The delegate is copied to a local, so an unsubscribe between the null check and the
         // call cannot cause a NullReferenceException.
         EventHandler<ConnectionEventArgs> handler = Connected;

         if( handler != null ) handler( this, new ConnectionEventArgs( connection ) );
      }

      /// <summary>
      /// Unlike the other raisers, this one does not check Connected, because it is called right
      /// after CloseConnection has cleared the flag.
      /// </summary>
      void FireOnDisconnected( BaseSocketConnection connection )
      {
         Verify.Argument.IsNotNull( connection, "connection" );

         if( Disposed ) return;

         EventHandler<ConnectionEventArgs> handler = Disconnected;

         if( handler != null ) handler( this, new ConnectionEventArgs( connection ) );
      }

      void FireOnSent( BaseSocketConnection connection )
      {
         Verify.Argument.IsNotNull( connection, "connection" );

         if( Disposed ) return;

         if( ! connection.Connected ) return;

         EventHandler<MessageEventArgs> handler = Sent;

         if( handler != null ) handler( this, new MessageEventArgs( connection, null, false ) );
      }

      void FireOnReceived( BaseSocketConnection connection, byte[] buffer )
      {
         Verify.Argument.IsNotNull( connection, "connection" );

         if( Disposed ) return;

         if( ! connection.Connected ) return;

         EventHandler<MessageEventArgs> handler = Received;

         // The buffer is the packet body that ProcessPacket copied, without the length header.
         if( handler != null ) handler( this, new MessageEventArgs( connection, buffer, false ) );
      }

      /// <summary>
      /// The connection may be null, but the exception must not be. With no subscriber the
      /// exception is logged as a warning instead of being lost.
      /// </summary>
      internal void FireOnException( BaseSocketConnection connection, Exception exception )
      {
         Verify.Argument.IsNotNull( exception, "exception" );

         if( Disposed ) return;

         EventHandler<ExceptionEventArgs> handler = Exception;

         if( handler != null ) handler(this, new ExceptionEventArgs(connection, exception));
         else                  Log.Warn( string.Format( "{0}: [{1}]", exception.Message, exception.GetType() ), exception );
      }

      public override string ToString() { return GetType().Name; }

    #region BaseSocketConnectionHost.Private declaration...

      /// <summary>
      /// Changed only through Interlocked.Increment in CreateNewConnectionId.
      /// </summary>
      long _connectionId = 1000;

      bool         _running;
      readonly int _messageBufferSize;

      /// <summary>
      /// Snapshots and lookups take the read lock. Only adding and removing take the write lock.
      /// </summary>
      readonly ReaderWriterLockSlim _syncConnections = new ReaderWriterLockSlim();

      readonly Dictionary<long, BaseSocketConnection> _connections = new Dictionary<long, BaseSocketConnection>();

      /// <summary>
      /// RemoveSocketConnection sets this when the map becomes empty, and StopConnections waits on
      /// it.
      /// </summary>
      readonly ManualResetEvent _waitConnectionsDisposing = new ManualResetEvent( false );

      readonly List<BaseSocketConnectionCreater> _creaters = new List<BaseSocketConnectionCreater>();

      /// <summary>
      /// RemoveCreater sets this when the list becomes empty, and StopCreators waits on it.
      /// </summary>
      readonly ManualResetEvent _waitCreatersDisposing = new ManualResetEvent( false );

      static readonly ILog Log = LogManager.GetLog( MethodBase.GetCurrentMethod().DeclaringType );
    #endregion BaseSocketConnectionServer.Private declaration.............
    }
}
