/*
 * Blocking Read calls from the request handler are paired with Feed calls from the receive
 * callback, and both are coordinated through one monitor. Feed stores bytes into a buffer chain,
 * either raw up to a fixed ContentLength or decoded by a chunked-coding parser. It marks the
 * stream complete when the length is reached or the chunk parser finishes, and wakes waiting
 * readers. NotifySocketAborted also marks completion, so blocked readers see end of stream when
 * the connection ends early. ContentLength or IsContentCodingChunked must be set before the first
 * Feed, because each Feed chooses its mode from them.
 */
using System;
using System.IO;
using System.Threading;

namespace Dalledor.Http.Net.Implementation
{
    /// <summary>
    /// Implements synchronized buffer of feeded data.
    /// </summary>
    internal class HttpRequestStream : Stream
    {
        /// <summary>
        /// Guards the chain, the counters and IsCompleted between the feeding thread and the
        /// reading thread.
        /// </summary>
        [NotNull]
        private object SyncRoot { get; } = new object();


        /// <summary>
        /// Created lazily on the first chunked feed and writes decoded data into the same chain.
        /// </summary>
        private ChunkedDataParser _chunkedDataParser;
        private readonly BufferChain _chain;

        /// <summary>
        /// Counts bytes consumed from the network. In chunked mode that includes the chunk framing
        /// the parser consumed.
        /// </summary>
        private long _totalReceivedBytes;
        /// <summary>
        /// Counts bytes handed to readers.
        /// </summary>
        private long _position;


        public HttpRequestStream()
        {
            _chain = new BufferChain();
        }


        public bool IsCompleted { get; private set; }

        public long ContentLength { get; set; }

        public bool IsContentCodingChunked { get; set; }

        #region Stream implementation

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        /// <summary>
        /// Reports bytes received so far, not the final body size.
        /// </summary>
        public override long Length
        {
            get { return _totalReceivedBytes; }
        }

        public override long Position
        {
            get { return _position; }
            set
            {
                throw new NotSupportedException();
            }
        }

        #endregion

        /// <summary>
        /// Blocks until data is available or the stream is complete. It returns 0 only after
        /// completion and only once the chain is drained.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            Monitor.Enter(SyncRoot);
            try
            {
                // ждем данных
                for (; ; )
                {
                    // Data already buffered is returned before completion is checked, so bytes fed
                    // just before completion are not lost.
                    var bytecount = _chain.Read(buffer, offset, count);
                    if (bytecount != 0)
                    {
                        _position += bytecount;
                        return bytecount;
                    }
                    if (IsCompleted)
                    {
                        return 0;
                    }

                    // Wait releases the monitor while sleeping, which lets Feed or
                    // NotifySocketAborted enter and pulse.
                    Monitor.Wait(SyncRoot);
                }
            }
            finally
            {
                Monitor.Exit(SyncRoot);
            }
        }

        /// <summary>
        /// Returns true once the body is complete. The caller uses false to post another receive.
        /// </summary>
        internal bool Feed(ArraySegment<byte> receivedData)
        {
            Monitor.Enter(SyncRoot);
            try
            {
                if (IsContentCodingChunked)
                {
                    if (_chunkedDataParser == null)
                    {
                        _chunkedDataParser = new ChunkedDataParser(_chain);
                    }

                    // Parse advances the segment past what it consumed, so the size difference is
                    // the number of bytes used.
                    var prevSegSize = receivedData.Count;

                    _chunkedDataParser.Parse(ref receivedData);

                    var nextSegSize = receivedData.Count;
                    _totalReceivedBytes += (prevSegSize - nextSegSize);

                    if (_chunkedDataParser.IsCompleted)
                    {
                        IsCompleted = true;
                    }
                }
                else
                {
                    _totalReceivedBytes += receivedData.Count;

                    _chain.Write(receivedData);
                    // Completion requires an exact match. With ContentLength 10, feeds of 4 and
                    // then 6 bytes complete on the second feed.
                    if (ContentLength == _totalReceivedBytes)
                    {
                        IsCompleted = true;
                    }
                }

                // Wakes every blocked reader so it can take the new data or observe completion.
                Monitor.PulseAll(SyncRoot);
            }
            finally
            {
                Monitor.Exit(SyncRoot);
            }

            return IsCompleted;
        }

        /// <summary>
        /// The unlocked check is a fast path. The check is repeated under the lock before
        /// completion is set.
        /// </summary>
        internal void NotifySocketAborted()
        {
            if (IsCompleted)
            {
                // stream is already closed
                return;
            }

            Monitor.Enter(SyncRoot);
            try
            {
                if (IsCompleted)
                {
                    // stream is already closed
                    return;
                }

                IsCompleted = true;

                Monitor.PulseAll(SyncRoot);
            }
            finally
            {
                Monitor.Exit(SyncRoot);
            }
        }

        #region Not supported

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Flush()
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
