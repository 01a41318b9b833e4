/*
 * Serves the most recent pack to clients that ask for it, blocking each request until a new pack
 * is published. Each connection gets an AutoResetEvent in _connectionEvents. Send stores the pack
 * in _lastPack and sets all events, and a request waiting in WaitData then builds its answer from
 * the request bytes and that pack. Because the events reset themselves, each published pack
 * releases at most one answer per connection, and a signal set while no request waits lets the
 * next request return at once. Stop and connection removal also set events so blocked requests
 * return.
 */
using System;
using System.Net;
using System.Reflection;
using System.Threading;
using Dalledor.Network.AsyncSocket;
using Dalledor.Diagnostics.Logs;
using System.Collections.Generic;

namespace Dalledor.Video
{
    public class AsyncNetServer<TPack> : IDisposable where TPack : class
    {
        private static readonly ILog Log = LogManager.GetLog(MethodInfo.GetCurrentMethod().DeclaringType);
        private readonly SocketServer _server;
        /// <summary>
        /// Every access is made under a lock on this dictionary, since connection events, request
        /// handling and Send run on different threads.
        /// </summary>
        private readonly Dictionary<ISocketConnection, EventWaitHandle> _connectionEvents = new Dictionary<ISocketConnection, EventWaitHandle>();

        private TPack _lastPack;

        protected readonly IPackSerializer<TPack> _serializer;

        public AsyncNetServer(IPackSerializer<TPack> serializer)
        {
            Verify.Argument.IsNotNull(serializer, "serializer");

            _serializer = serializer;
            _server = new SocketServer(400000);
            _server.Connected += ServerOnConnected;
            _server.Disconnected += ServerOnDisconnected;
            _server.Received += ServerOnReceived;
        }

        public void Dispose()
        {
            Stop();

            _server.Connected -= ServerOnConnected;
            _server.Disconnected -= ServerOnDisconnected;
            _server.Received -= ServerOnReceived;

            _server.Dispose();
        }

        public void Start(Int32 port)
        {
            if (_server.Running)
                throw new InvalidOperationException("AsyncNetServer already running");

            _server.AddListener("AsyncNetServer", new IPEndPoint(IPAddress.Any, port));
            
            _server.Start();
        }

        public void Stop()
        {
            _server.Stop();

            // Releases requests blocked in WaitData, so their receive threads are not left waiting
            // after the server stops.
            lock (_connectionEvents)
            {
                foreach (EventWaitHandle handle in _connectionEvents.Values)
                    handle.Set();
            }
        }

        public void Send(TPack pack)
        {
            SendAnswer(pack);
        }

        protected virtual void SendAnswer(TPack pack)
        {
            Verify.Argument.IsNotNull(pack, "pack");

            Interlocked.Exchange(ref _lastPack, pack);
            lock (_connectionEvents)
            {
                foreach (EventWaitHandle handle in _connectionEvents.Values)
                    handle.Set();
            }
        }

        protected virtual void ReceiveRequest(ISocketConnection connection, Byte[] request)
        {
            TPack pack = WaitData(connection);
            Byte[] answer = _serializer.CreateAnswer(request, pack);
            Send(connection, answer);
        }

        protected virtual void ConnectionAdded(ISocketConnection connection)
        {
            lock (_connectionEvents)
            {
                // Dictionary.Add throws if the same connection is added twice.
                _connectionEvents.Add(connection, new AutoResetEvent(false));
            }
        }

        protected virtual void ConnectionRemoved(ISocketConnection connection)
        {
            lock (_connectionEvents)
            {
                EventWaitHandle handle;
                if (_connectionEvents.TryGetValue(connection, out handle))
                {
                    _connectionEvents.Remove(connection);
                    // The event is set after removal, so a request still waiting on this
                    // connection returns instead of blocking.
                    handle.Set();
                }
            }
        }

        #region Handles

        private void ServerOnConnected(Object sender, ConnectionEventArgs args)
        {
            ISocketConnection connection = args.Connection;
            Log.InfoFormat("Connected client: {0}.", connection);

            // The write queue limit is set before the connection is registered and receiving
            // starts.
            connection.WriteQueueLenght = 10;

            ConnectionAdded(connection);

            connection.BeginReceive();
        }

        private void ServerOnDisconnected(Object sender, ConnectionEventArgs args)
        {
            ConnectionRemoved(args.Connection);
        }

        private void ServerOnReceived(Object sender, MessageEventArgs args)
        {
            try
            {
                Byte[] request = args.Buffer;
                // ReceiveRequest blocks this handler until a pack arrives. Its exceptions,
                // including a missing entry for the connection in WaitData, are logged and
                // dropped.
                ReceiveRequest(args.Connection, request);
            }
            catch (Exception e)
            {
                Log.Error("ReceiveRequest fail.", e);
            }
        }

        protected void Send(ISocketConnection connection, Byte[] buffer)
        {
            connection.BeginSend(buffer);
        }

        #endregion

        private TPack WaitData(ISocketConnection connection)
        {
            EventWaitHandle handle;
            lock (_connectionEvents)
            {
                handle = _connectionEvents[connection];
            }
            // The wait happens outside the lock, so Send and connection changes can still take it.
            handle.WaitOne();
            TPack pack = null;
            Interlocked.Exchange(ref pack, _lastPack);
            return pack;
        }
    }
}
