/*
 * Polls a server for data packs in a request-answer loop over one SocketClient connector. On
 * connect it starts receiving and sends a request. Each answer is turned into a TData by the
 * serializer, raised through DataReceived and followed by the next request, so one request is
 * outstanding per connection. Setting Suspended stops that chain after the current answer, and
 * clearing it sends a fresh request on every connection to restart it.
 */
using System;
using System.Net;
using Dalledor.Network.AsyncSocket;
using Dalledor.Diagnostics.Logs;

namespace Dalledor.Video
{
    /// <summary>
    /// Event payload carrying one deserialized pack, which is set once in the constructor.
    /// </summary>
    public class DataReceivedEventArgs<TPack> : EventArgs
    {
        private readonly TPack _pack;

        public DataReceivedEventArgs(TPack pack)
        {
            _pack = pack;
        }

        public TPack Pack
        {
            get { return _pack; }
        }
    }

    public sealed class AsyncNetClient<TData> : IDisposable
    {
        private static readonly ILog Log = LogManager.GetLog(typeof (AsyncNetClient<TData>));
        private readonly SocketClient _client;
        private readonly IPackSerializer<TData> _serializer;
        private Boolean _suspended;

        public event EventHandler<DataReceivedEventArgs<TData>> DataReceived;

        /// <summary>
        /// Read only when Start registers the connector, so a change made later applies at the next
        /// Start.
        /// </summary>
        public Int32 ReconnectAttempts { get; set; }
        public Int32 ReconnectAttemptInterval { get; set; }

        public Boolean Suspended
        {
            get { return _suspended; }
            set
            {
                if (value == _suspended)
                    return;

                _suspended = value;

                // Resuming restarts the loop on each open connection, since nothing else sends a
                // request while suspended.
                if (!_suspended)
                {
                    foreach (var connection in _client.GetConnections())
                        SendRequest(connection);
                }
            }
        }

        public AsyncNetClient(IPackSerializer<TData> serializer)
        {
            Verify.Argument.IsNotNull(serializer, "serializer");

            _serializer = serializer;

            ReconnectAttempts = 10;
            ReconnectAttemptInterval = 1000;

            _client = new SocketClient(400000);
            _client.Connected += ClientOnConnected;
            _client.Disconnected += ClientOnDisconnected;
            _client.Received += ClientOnReceived;
        }

        public void Dispose()
        {
            _client.Dispose();
        }

        public void Start(IPEndPoint serverEP)
        {
            Verify.Argument.IsNotNull(serverEP, "serverEP");

            if (_client.Running)
                throw new InvalidOperationException("AsyncNetClient already started");

            _client.AddConnector("Client", serverEP, ReconnectAttempts, ReconnectAttemptInterval);
            _client.Start();
        }

        public void Stop()
        {
            _client.Stop();
        }

        private void ClientOnConnected(Object sender, ConnectionEventArgs args)
        {
            args.Connection.BeginReceive();

            if (!_suspended)
                SendRequest(args.Connection);
        }

        private void ClientOnDisconnected(Object sender, ConnectionEventArgs args)
        {
            Log.WarnFormat("Client Disconnected {0}.", args.Connection);
        }

        private void ClientOnReceived(Object sender, MessageEventArgs args)
        {
            // The next request is sent even when deserialization failed, because ReceiveData logs
            // and swallows the error.
            ReceiveData(args.Buffer);

            if (!_suspended)
                SendRequest(args.Connection);
        }

        private void ReceiveData(Byte[] buffer)
        {
            try
            {
                // Exceptions from the serializer and from DataReceived handlers both end up in
                // this catch and are only logged.
                TData pack = _serializer.CreateData(buffer);

                var handler = DataReceived;
                if (handler != null)
                    handler(this, new DataReceivedEventArgs<TData>(pack));
            }
            catch (Exception e)
            {
                Log.Error("Receive Data fail.", e);
            }
        }

        private void SendRequest(ISocketConnection connection)
        {
            Byte[] request = _serializer.CreateRequest();
            connection.BeginSend(request);
        }
    }
}
