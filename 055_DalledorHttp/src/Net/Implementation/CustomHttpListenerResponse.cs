/*
 * Implements a hand-built HTTP response that writes directly to the client socket. Properties
 * accumulate the status, protocol version and headers. SendHeaders then serializes the status line
 * and all headers in ASCII and pushes them to the socket once. The output stream triggers that
 * send on its first write, and Close triggers it if no body was written. A small state value moves
 * forward from Created to SentHeaders to Closed. Header-changing members consult it, and Dispose
 * uses it to run only once. Disposing closes the output stream, which in turn closes the client
 * socket.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Dalledor.Http.Net.Implementation
{
    internal sealed class CustomHttpListenerResponse : IHttpListenerResponse
    {
        private WebHeaderCollection _headers;
        private int _statusCode;
        private long _contentLength;
        private string _statusDescription;
        private Version _protocolVersion;

        /// <summary>
        /// Compared numerically, so every "has reached X" check relies on the enum values
        /// increasing in lifecycle order.
        /// </summary>
        private ResponseState _responseState;

        [NotNull]
        private CustomHttpListenerContext HttpContext { get; }

        internal bool SentHeaders => (int) _responseState >= (int) ResponseState.SentHeaders;

        internal bool ComputedHeaders => (int) _responseState >= (int) ResponseState.ComputedHeaders;

        public CustomHttpListenerResponse(CustomHttpListenerContext httpContext)
        {
            Verify.Argument.IsNotNull(httpContext, nameof(httpContext));

            HttpContext = httpContext;

            _headers = new WebHeaderCollection();
            _responseState = ResponseState.Created;

            // The response starts with the request's protocol version and status 200.
            _protocolVersion = httpContext.Request.ProtocolVersion;
            OutputStream = new HttpResponseStream(httpContext);

            ContentType = string.Empty;
            StatusCode = (int) HttpStatusCode.OK;

            IsDisposed = false;
        }

        public Encoding ContentEncoding { get; set; }

        public long ContentLength
        {
            get { return _contentLength; }
            // Rejected once headers are on the wire. When accepted, the value is also mirrored
            // into the Content-Length header.
            set
            {
                if ((int) _responseState >= (int) ResponseState.SentHeaders)
                    throw new InvalidOperationException("Net rspsubmitted");

                if (_contentLength >= 0)
                {
                    _contentLength = value;
                    Headers[HttpResponseHeader.ContentLength] = _contentLength.ToString();
                }
                else
                {
                    throw new ArgumentOutOfRangeException(nameof(value),
                        "Net clsmall");
                }
            }
        }

        public string ContentType
        {
            get
            {
                return Headers[HttpResponseHeader.ContentType];
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    Headers.Remove(HttpResponseHeader.ContentType);
                    return;
                }
                Headers.Set(HttpResponseHeader.ContentType, value);
            }
        }

        public int StatusCode
        {
            get { return _statusCode; }
            set
            {
                Verify.State.IsNotDisposed(this, IsDisposed);
                // Codes outside HttpConstants' minimum and maximum are rejected with a protocol
                // violation.
                if (value < HttpConstants.MinimumStatusCode || value > HttpConstants.MaximumStatusCode)
                    throw new ProtocolViolationException("Net invalid status");
                _statusCode = value;
            }
        }

        public string StatusDescription
        {
            get
            {
                // Caches the default text for the current status code on first read, falling back
                // to empty. Once cached, that text is kept even if StatusCode changes later,
                // unless it is set explicitly.
                return _statusDescription ?? (_statusDescription =
                    ((HttpStatusCode) StatusCode).GetDefaultDescription()) ?? (_statusDescription = string.Empty);
            }
            set
            {
                Verify.Argument.IsNotNull(value, nameof(value));
                _statusDescription = value;
            }
        }

        public Version ProtocolVersion
        {
            get { return _protocolVersion; }
            set
            {
                Verify.Argument.IsNotNull(value, nameof(value));
                // Only versions 1.0 and 1.1 pass. Any major version other than 1, or a minor
                // version other than 0 or 1, throws.
                if (value.Major != 1 || value.Minor != 0 && value.Minor != 1)
                    throw new ArgumentException("Net wrong version", nameof(value));
                _protocolVersion = value;
            }
        }

        public WebHeaderCollection Headers
        {
            get { return _headers; }
            set
            {
                Verify.Argument.IsNotNull(value, nameof(value));
                Verify.State.IsNotDisposed(this, IsDisposed);
                _headers = value;
            }
        }

        public Stream OutputStream { get; }

        public string RedirectLocation
        {
            get { return Headers[HttpResponseHeader.Location]; }
            set
            {
                Verify.State.IsNotDisposed(this, IsDisposed);
                if (string.IsNullOrEmpty(value))
                {
                    Headers.Remove(HttpResponseHeader.Location);
                    return;
                }
                Headers.Set(HttpResponseHeader.Location, value);
            }
        }

        /// <summary>
        /// Adds a value under the name. Repeated names accumulate rather than replace. It throws
        /// once headers have been sent.
        /// </summary>
        public void AddHeader(string name, string value)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            Verify.State.IsNotDisposed(this, IsDisposed);
            if ((int) _responseState >= (int) ResponseState.SentHeaders)
                throw new InvalidOperationException("Sent Headers");
            _headers.Add(name, value);
        }

        public void AppendHeader(string name, string value)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            Verify.State.IsNotDisposed(this, IsDisposed);
            Headers.Add(name, value);
        }

        /// <summary>
        /// Ensures the status line reaches the client even when no body was written, then disposes,
        /// which closes the socket. A second call does nothing.
        /// </summary>
        public void Close()
        {
            if (!IsDisposed)
            {
                if (!SentHeaders)
                {
                    SendHeaders();
                }
                Dispose();
            }
        }

        /// <summary>
        /// Closes without sending headers, so a client that has received nothing sees only the
        /// connection drop.
        /// </summary>
        public void Abort()
        {
            Dispose();
        }

        /// <summary>
        /// Sets Location and status 302 with its default text. It does not close or send anything.
        /// </summary>
        public void Redirect(string url)
        {
            Headers.Set(HttpResponseHeader.Location, url);
            StatusCode = (int) HttpStatusCode.Found;
            StatusDescription = HttpStatusCode.Found.GetDefaultDescription();
        }

        /// <summary>
        /// Called by the output stream before its first body write, and by Close.
        /// </summary>
        internal void SendHeaders()
        {
            // The state is marked sent before serializing, so later header mutations are refused
            // even if the socket write below is skipped.
            _responseState = ResponseState.SentHeaders;

            using (var headersStream = new MemoryStream())
            {
                using (var strWriter = new StreamWriter(headersStream, Encoding.ASCII, 1024, true))
                {
                    var numFormat = CultureInfo.InvariantCulture;
                    // For example, this produces "HTTP/1.1 200 OK\r\n", then each header as "Name:
                    // value\r\n", then a blank line that ends the header block.
                    strWriter.Write("HTTP/");
                    strWriter.Write(ProtocolVersion.Major.ToString(numFormat));
                    strWriter.Write(".");
                    strWriter.Write(ProtocolVersion.Minor.ToString(numFormat));
                    strWriter.Write(" ");
                    strWriter.Write(StatusCode.ToString(numFormat));
                    strWriter.Write(" ");
                    strWriter.Write(StatusDescription ?? ((HttpStatusCode) StatusCode).GetDefaultDescription());
                    strWriter.Write("\r\n");

                    if (Headers.Count != 0)
                    {
                        for (var hIndex = 0; hIndex < Headers.Count; ++hIndex)
                        {
                            var curHdrKey = Headers.GetKey(hIndex);
                            // Get by key returns all values for a repeated name as one
                            // comma-joined string, so each name appears on a single line.
                            var curHdrVal = Headers.Get(curHdrKey);
                            strWriter.Write(curHdrKey);
                            strWriter.Write(": ");
                            strWriter.Write(curHdrVal);
                            strWriter.Write("\r\n");
                        }
                    }

                    strWriter.Write("\r\n");
                }

                headersStream.Seek(0, SeekOrigin.Begin);
                var curSocket = HttpContext.ClientSocket;
                // With no connected socket, the serialized headers are dropped silently.
                if ((curSocket != null) && (curSocket.Connected))
                {
                    // Passing false keeps ownership of the socket here, so disposing the network
                    // stream does not close the connection.
                    using (var sockStream = new NetworkStream(curSocket, FileAccess.Write, false))
                    {
                        headersStream.WriteTo(sockStream);
                    }
                }
            }
        }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            // Idempotent: once Closed, later calls return before touching the stream again.
            if ((int) _responseState >= (int) ResponseState.Closed)
                return;
            OutputStream.Dispose();
            _responseState = ResponseState.Closed;
            IsDisposed = true;
        }

        public CookieCollection Cookies { get; set; }

        #region Unsupported Options

        public bool KeepAlive { get; set; }

        public bool SendChunked { get; set; }

        #endregion

        public void AppendCookie(Cookie cookie)
        {
        }

        public void SetCookie(Cookie cookie)
        {
        }

        
        /// <summary>
        /// Numeric order matters for the &gt;= comparisons above.
        /// </summary>
        private enum ResponseState
        {
            Created = 0,
            ComputedHeaders = 1,
            SentHeaders = 2,
            Closed = 3
        }
    }
}
