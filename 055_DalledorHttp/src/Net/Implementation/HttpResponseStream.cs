/*
 * Implements the write-only response body stream. Each write first makes sure the response status
 * line and headers have been sent, then sends the bytes synchronously on the client socket.
 * Nothing is buffered, so Flush has nothing to do. Disposing the stream closes the client socket,
 * which is how a finished response ends the connection.
 */
using Dalledor.Diagnostics.Logs;
using System;
using System.IO;
using System.Net.Sockets;

namespace Dalledor.Http.Net.Implementation
{
    internal sealed class HttpResponseStream : Stream
    {
        [NotNull]
        private CustomHttpListenerContext HttpContext { get; }

        private static readonly ILog Log = LogManager.GetLog(typeof(HttpResponseStream));

        internal HttpResponseStream(CustomHttpListenerContext httpContext)
        {            
            Verify.Argument.IsNotNull(httpContext, nameof(httpContext));

            HttpContext = httpContext;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Closing the socket here ends the connection for the whole context, not just this
                // stream.
                HttpContext.ClientSocket.Dispose();
                IsDisposed = true;
            }

            base.Dispose(disposing);
        }

        #region Stream members

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return !IsDisposed; }
        }

        public override bool CanRead
        {
            get { return false; }
        }

        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public bool IsDisposed { get; private set; }

        #endregion Stream members

        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The range checks ensure offset and count stay within the buffer before anything is sent.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            Verify.Argument.IsNotNull(buffer, nameof(buffer));
            Verify.Argument.IsInRange(0, offset, buffer.Length, nameof(offset));
            Verify.Argument.IsInRange(0, count, buffer.Length - offset, nameof(count));
            Verify.State.IsNotDisposed(this, IsDisposed);

            // Headers must precede the body on the wire, so the first write sends them.
            if (!HttpContext.Response.SentHeaders)
            {
                HttpContext.Response.SendHeaders();
            }

            var socket = HttpContext.ClientSocket;
            if (!socket.Connected)
            {
                throw new InvalidOperationException("Connection dropped.");
            }

            // Send returns the number of bytes handed to the socket. A 0 result is only logged and
            // not retried.
            var sentSize = socket.Send(buffer, offset, count, SocketFlags.None);


            switch (sentSize)
            {
                case -1:
                    throw new InvalidOperationException("Socket Error cannot Send Packet.");
                case 0:
                    Log.Debug("Remote socket wasn't receiving packet.");
                    break;
            }
        }
    }
}
