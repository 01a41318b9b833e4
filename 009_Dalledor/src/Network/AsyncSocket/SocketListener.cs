/*
 * Accepts incoming IPv4 TCP connections on a local endpoint and hands each accepted socket to the
 * host as a ServerSocketConnection. Start binds and listens, then keeps one accept at a time in
 * flight: each completion is pushed onto the thread pool, handled, and followed by a new
 * BeginAccept. Dispose closes and clears the listening socket, and Stop simply disposes.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Reflection;
using Dalledor.Diagnostics.Logs;

namespace Dalledor.Network.AsyncSocket
{
    public sealed class SocketListener : BaseSocketConnectionCreater
    {
        private static readonly ILog Log = LogManager.GetLog(MethodInfo.GetCurrentMethod().DeclaringType);

        private Socket _socket;

        public IPEndPoint LocalEndPoint
        {
            get { return InternalLocalEndPoint; }
        }

        public Socket Socket
        {
            get { return _socket; }
        }

        internal SocketListener(BaseSocketConnectionHost host, String name, IPEndPoint local) : base(host, name, local)
        {
        }

        protected override void Dispose(Boolean finalizable)
        {
            if (_socket != null)
            {
                Log.DebugFormat("Stop listen '{0}': {1}", Name, _socket.LocalEndPoint);
                _socket.Close();
                _socket = null;
            }
            base.Dispose(finalizable);
        }

        public override void Start()
        {
            if (_socket != null)
                throw new InvalidOperationException("Socket already listen.");
            if (Disposed)
                return;

            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            _socket.Bind(LocalEndPoint);
            // Allows a backlog of 100 pending connections waiting to be accepted.
            _socket.Listen(100);
            BeginAccept(_socket);
        }

        public override void Stop()
        {
            Dispose();
        }

        private void BeginAcceptCallbackAsync(Object sender, SocketAsyncEventArgs args)
        {
            // Completions run on the thread pool, so connection setup does not run on the I/O
            // completion thread. For synchronous accepts, it also does not run recursively on the
            // BeginAccept stack.
            ThreadPool.QueueUserWorkItem(BeginAcceptCallback, args);
        }

        private void BeginAcceptCallback(Object state)
        {
            var args = (SocketAsyncEventArgs) state;
            // After disposal the args are released and no further accept is started, which ends
            // the accept chain.
            if (Disposed)
            {
                args.Completed += BeginAcceptCallbackAsync;
                args.UserToken = null;
                args.Dispose();
                return;
            }

            var listener = (SocketListener) args.UserToken;

            if (args.SocketError == SocketError.Success)
            {
                ServerSocketConnection socketConnection = null;
                // Any failure while registering the connection is swallowed. The partly set-up
                // connection is disposed and removed from the host, unless the listener itself is
                // already disposed.
                try
                {
                    Socket workSocket = args.AcceptSocket;
                    socketConnection = new ServerSocketConnection(Host, listener, workSocket);

                    Host.AddSocketConnection(socketConnection);

                    socketConnection.Connected = true;

                    Host.InitializeConnection(socketConnection);
                }
                catch
                {
                    if (socketConnection != null && !Disposed)
                    {
                        Host.DisposeConnection(socketConnection);
                        Host.RemoveSocketConnection(socketConnection);
                    }
                }
            }

            // A new accept is issued whether or not this one succeeded.
            BeginAccept(listener.Socket);
        }

        private void BeginAccept(Socket socket)
        {
            Log.DebugFormat("Begin listen '{0}': {1}.", Name, socket.LocalEndPoint);
            SocketAsyncEventArgs args = new SocketAsyncEventArgs {UserToken = this};
            args.Completed += BeginAcceptCallbackAsync;
            // False means the accept completed synchronously and Completed will not fire, so the
            // callback is queued by hand.
            if (!socket.AcceptAsync(args))
                BeginAcceptCallbackAsync(this, args);
        }
    }
}
