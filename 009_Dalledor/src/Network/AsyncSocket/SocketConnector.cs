/*
 * Opens one outgoing TCP connection for a host. Start creates an IPv4 socket and connects
 * asynchronously, and every completion is handed to the thread pool. On success, the thread pool
 * work wraps the socket in a ClientSocketConnection, registers it with the host and initializes
 * it. A failed connect goes to ReconnectConnection, which schedules another BeginConnect on a
 * one-shot timer while attempts remain and reports each failure to the host. _socket holds only
 * the socket of a connect in progress; Dispose closes it together with the timer, and the
 * callbacks check Disposed before doing anything else.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Dalledor.Diagnostics.Logs;

namespace Dalledor.Network.AsyncSocket
{
    /// <summary>
    /// Opens one connection of a <see cref="SocketClient"/> to a remote end point, and tries again
    /// after a failed connect as many times as it was told.
    /// </summary>
    public sealed class SocketConnector : BaseSocketConnectionCreater
    {
        private static readonly ILog Log = LogManager.GetLog(MethodInfo.GetCurrentMethod().DeclaringType);

        private readonly IPEndPoint _remote;
        private readonly int _reconnectAttempts;
        private readonly int _reconnectAttemptInterval;
        /// <summary>
        /// Counts the retries used since the last successful connect or reset. With 3 attempts
        /// allowed, the retries raise it to 1, 2 and 3, so the fourth consecutive failure is
        /// reported as the final one.
        /// </summary>
        private int _reconnectAttempted;
        private Socket _socket;
        private Timer _reconnectTimer;

        internal SocketConnector(BaseSocketConnectionHost host, string name, IPEndPoint remote, int reconnectAttempts, int reconnectAttemptInterval)
            : base(host, name, new IPEndPoint(IPAddress.Any, 0))
        {
            Verify.Argument.IsNotNull(remote, "remote");

            _remote = remote;
            _reconnectAttempts = reconnectAttempts;
            _reconnectAttemptInterval = reconnectAttemptInterval;
        }

        public IPEndPoint RemoteEndPoint
        {
            get { return _remote; }
        }

        public int ReconnectAttempts
        {
            get { return _reconnectAttempts; }
        }

        public int ReconnectAttemptInterval
        {
            get { return _reconnectAttemptInterval; }
        }

        protected override void Dispose(bool finalizable)
        {
            _reconnectTimer?.Dispose();
            _reconnectTimer = null;
            if (_socket != null)
            {
                _socket.Close();
                _socket = null;
            }
            base.Dispose(finalizable);
        }

        public override void Start()
        {
            if (Disposed) return;

            BeginConnect();
        }

        public override void Stop()
        {
            Dispose();
        }

        private void BeginConnect()
        {
            Log.DebugFormat("Connect '{0}': {1}.", Name, _remote);
            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            var args = new SocketAsyncEventArgs { RemoteEndPoint = _remote, UserToken = _socket };
            args.Completed += BeginConnectCallbackAsync;
            // ConnectAsync returns false when it finished synchronously, and then Completed is not
            // raised, so the callback is called directly.
            if (!_socket.ConnectAsync(args))
                BeginConnectCallbackAsync(this, args);
        }

        private void BeginConnectCallbackAsync(object sender, SocketAsyncEventArgs args)
        {
            // Both paths go through the thread pool, so the connection is never set up on the
            // thread that called Start or ran the timer.
            ThreadPool.QueueUserWorkItem(BeginConnectCallback, args);
        }

        private void BeginConnectCallback(object state)
        {
            var args = (SocketAsyncEventArgs)state;
            // The socket is taken from UserToken rather than from _socket, which a newer attempt
            // may have replaced or cleared. The error is read before the args are disposed.
            var socket = (Socket)args.UserToken;
            var error = args.SocketError;
            args.Dispose();

            if (Disposed)
            {
                socket.Close();
                return;
            }

            if (error != SocketError.Success)
            {
                socket.Close();
                _socket = null;
                // The SocketError value becomes the exception's error code. Passing false makes
                // this failure count toward the limit.
                ReconnectConnection(false, new SocketException((int)error));
                return;
            }

            ClientSocketConnection connection = null;
            try
            {
                // Success resets the count, so a later failure gets the full number of retries
                // again. _socket is cleared because the socket now belongs to the connection.
                _reconnectAttempted = 0;
                _socket = null;
                connection = new ClientSocketConnection(Host, this, socket);

                Host.AddSocketConnection(connection);

                connection.Connected = true;

                Host.InitializeConnection(connection);
            }
            catch (Exception ex)
            {
                // The connection is undone only if it was created and the connector is still live.
                // The exception is reported either way, with no connection attached.
                if (connection != null && !Disposed)
                {
                    Host.DisposeConnection(connection);
                    Host.RemoveSocketConnection(connection);
                }
                Host.FireOnException(null, ex);
            }
        }

        /// <summary>
        /// Connects again after <see cref="ReconnectAttemptInterval"/> ms while attempts are left;
        /// once they are used up the host is told with a <see cref="ReconnectAttemptException"/>.
        /// </summary>
        internal void ReconnectConnection(bool resetAttempts, Exception exception)
        {
            if (Disposed) return;

            // BeginReconnect passes true, so a dropped connection starts a fresh round of
            // attempts.
            if (resetAttempts)
                _reconnectAttempted = 0;

            if (_reconnectAttempted < _reconnectAttempts)
            {
                _reconnectAttempted++;
                _reconnectTimer?.Dispose();
                // The timer fires once after the interval, with period Infinite. The previous
                // timer is disposed first, so at most one reconnect is ever pending.
                _reconnectTimer = new Timer(_ => { if (!Disposed) BeginConnect(); }, null, _reconnectAttemptInterval, Timeout.Infinite);
                // With a null exception, as from BeginReconnect, the retry is scheduled without
                // reporting anything.
                if (exception != null)
                    Host.FireOnException(null, new ReconnectAttemptException("Reconnect attempt", this, exception, _reconnectAttempted, false));
            }
            else if (exception != null)
            {
                // When no attempts are left and there is no exception, nothing further happens.
                Host.FireOnException(null, new ReconnectAttemptException("Max reconnect attempts reached", this, exception, _reconnectAttempted, true));
            }
        }
    }
}
