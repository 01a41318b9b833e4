/*
 * Drives one accepted client connection with asynchronous receives. Each receive callback gets a
 * per-connection state holding a fixed 1024-byte buffer, the header parser and the body stream.
 * Bytes go to the parser until the blank line after the headers. At that point a listener context
 * is built, the body stream is set up for a fixed length or chunked coding, and the request
 * handler is invoked. The handler can run before the whole body has arrived, because reads on the
 * body stream block until more bytes are fed by later receive callbacks. Any receive failure,
 * zero-byte read or processing error releases the stream and the socket.
 */
using Dalledor.Diagnostics.Logs;
using System;
using System.Net.Sockets;

namespace Dalledor.Http.Net.Implementation
{
    internal sealed class HttpClient
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(HttpClient));

        [NotNull]
        internal Socket ClientSocket { get; }

        [NotNull]
        private Action<IHttpListenerContext> RequestHandler { get; }

        public HttpClient(Socket clientSocket, Action<IHttpListenerContext> requestHandler)
        {
            Verify.Argument.IsNotNull(clientSocket, nameof(clientSocket));
            Verify.Argument.IsNotNull(requestHandler, nameof(requestHandler));

            ClientSocket = clientSocket;
            RequestHandler = requestHandler;
        }

        public void Start()
        {
            var parser = new HttpRequestParser();
            var stream = new HttpRequestStream();
            var state = new ReceiveState(ClientSocket, parser, stream);

            // A failure to start even the first receive releases everything immediately.
            if (!TryBeginReceive(state))
            {
                ReleaseResources(state);
            }
        }

        private bool TryBeginReceive(ReceiveState state)
        {
            var buffer = state.Buffer;
            var clientSocket = state.Client;

            try
            {
                // Each completed receive calls OnReceived, which decides whether to post another.
                // Only one receive is outstanding at a time.
                clientSocket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, OnReceived, state);
            }
            catch (SocketException ex)
            {
                Log.Error($"{nameof(HttpClient)}: Socket.BeginReceive() failed. SocketException.ErrorCode: {ex.ErrorCode}", ex);
                return false;
            }
            catch (Exception ex)
            {
                Log.Error($"{nameof(HttpClient)}: Socket.BeginReceive() failed.", ex);
                return false;
            }

            return true;
        }

        private void ReleaseResources(ReceiveState state)
        {
            var clientSocket = state.Client;
            var stream = state.Stream;

            // Marking the stream complete wakes any handler blocked in Read, which then gets 0
            // instead of waiting forever.
            stream.NotifySocketAborted();
            stream.Dispose();
            clientSocket.Dispose();
        }

        /// <summary>
        /// Runs on an I/O callback thread. All state comes from the ReceiveState passed to
        /// BeginReceive.
        /// </summary>
        private void OnReceived(IAsyncResult asyncResult)
        {
            var state = (ReceiveState) asyncResult.AsyncState;
            var buffer = state.Buffer;
            var clientSocket = state.Client;
            var parser = state.Parser;
            var stream = state.Stream;

            int receivedBytesCount = 0;

            try
            {
                receivedBytesCount = clientSocket.EndReceive(asyncResult);

            }
            catch (SocketException ex)
            {
                Log.Error($"{nameof(HttpClient)}: Socket.EndReceive() failed. SocketException.ErrorCode: {ex.ErrorCode}", ex);
            }
            catch (ObjectDisposedException)
            {
                // may occure in case of aborting socket
            }
            catch (Exception ex)
            {
                Log.Error($"{nameof(HttpClient)}: OnReceived failed.", ex);
            }

            // Failures leave the count at zero. An error, a disposed socket and an orderly close
            // by the peer (0 bytes) therefore all end the connection here.
            if (receivedBytesCount <= 0)
            {
                ReleaseResources(state);
                return;
            }            
            
            var receivedSegment = new ArraySegment<byte>(buffer, 0, receivedBytesCount);

            // Once headers are parsed and the body is unfinished, new bytes go straight into the
            // body stream and skip the parser. When the stream reports completion, no further
            // receive is posted.
            if (parser.IsFeeding && !stream.IsCompleted)
            {
                if (!stream.Feed(receivedSegment))
                {
                    if (!TryBeginReceive(state)) // receive more packets
                    {
                        ReleaseResources(state);
                    }
                }
            }
            else if (!parser.Feed(receivedSegment))
            {
                // The header block is not complete yet, so another receive is needed to gather
                // more lines.
                if (!TryBeginReceive(state)) // receive more packets 
                {
                    ReleaseResources(state);                    
                }
            }
            else if (parser.IsFeeding) // request line & headers are parsed
            {
                var headers = parser.Headers;
                // A blank line with no preceding lines, such as a bare CRLF, leaves no request
                // line, so the connection is dropped.
                if (headers.Count > 0)
                {
                    var requestContext = new CustomHttpListenerRequestContext(headers, stream);
                    try
                    {
                        // Passing this client lets the context reach the socket that the response
                        // writes to.
                        var httpContext = new CustomHttpListenerContext(this, requestContext);
                        
                        // setup request stream
                        if (httpContext.Request.HasEntityBody)
                        {
                            // A body on GET, HEAD, DELETE or OPTIONS raises an exception. The
                            // catch below logs it and closes the connection.
                            if (!MethodAllowedToHaveBody(httpContext.Request.HttpMethod))
                            {
                                throw new Exception("HTTP method " + httpContext.Request.HttpMethod + " should not have request body.");
                            }

                            // A non-negative Content-Length selects fixed-length mode. Otherwise
                            // the body is decoded as chunked.
                            if (httpContext.Request.ContentLength >= 0)
                            {
                                stream.ContentLength = httpContext.Request.ContentLength;
                            }
                            else
                            {
                                stream.IsContentCodingChunked = true;
                            }

                            // Body bytes that arrived in the same buffer as the headers are fed
                            // first. More receives are posted only if the body is still
                            // incomplete.
                            if (!stream.Feed(parser.Content))
                            {
                                if (!TryBeginReceive(state))
                                {
                                    ReleaseResources(state);
                                    return;
                                }
                            }
                        }

                        // Called even while the body is still streaming in. The handler's reads
                        // block until later receive callbacks feed the stream.
                        RequestHandler(httpContext);
                    }
                    catch (Exception ex)
                    {
                        Log.Error("CustomHttpClient: OnReceived() failed.", ex);
                        ReleaseResources(state);
                    }
                }
                else
                {
                    ReleaseResources(state);
                }
            }
        }

        /// <summary>
        /// Only these four method names are refused a body. The comparison is case-sensitive, so
        /// any other method, including lowercase spellings, is allowed one.
        /// </summary>
        private static bool MethodAllowedToHaveBody(string httpMethod)
        {
            if ((httpMethod == "GET") || (httpMethod == "HEAD") || (httpMethod == "DELETE") || (httpMethod == "OPTIONS"))
            {
                return false;
            }
            return true;
        }        

        private sealed class ReceiveState
        {
            /// <summary>
            /// Each receive delivers at most this many bytes, so large headers or bodies span many
            /// callbacks.
            /// </summary>
            public const int BufferSize = 1024;


            public byte[] Buffer { get; }

            public Socket Client { get; }

            public HttpRequestParser Parser { get; }

            public HttpRequestStream Stream { get; }


            public ReceiveState(Socket client, HttpRequestParser parser, HttpRequestStream stream)
            {
                Verify.Argument.IsNotNull(client, nameof(client));
                Verify.Argument.IsNotNull(parser, nameof(parser));

                Buffer = new byte[BufferSize];
                Client = client;
                Parser = parser;
                Stream = stream;
            }
        }
    }
}
