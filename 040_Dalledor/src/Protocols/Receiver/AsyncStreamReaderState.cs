/*
 * Pumps a stream into a data receiver using the Begin/End read pattern. Start issues the first
 * read, and each callback feeds the bytes read to the receiver before issuing the next read, so
 * only one read is outstanding at a time. The receiver is reset after each completed message,
 * which lets one receiver parse a continuous sequence. Any exception, or a read that returns zero
 * bytes, stops the loop and raises Disconnected instead of propagating.
 */
using System;
using System.IO;

namespace Dalledor.Protocols.Receiver
{
    public class AsyncStreamReaderState
    {
        public AsyncStreamReaderState(Stream stream, IDataReceiver dataReceiver, int bufferSize)
        {
            Verify.Argument.IsNotNull(stream, nameof(stream));
            Verify.Argument.IsPositive(bufferSize, nameof(bufferSize));
            Verify.Argument.IsNotNull(dataReceiver, nameof(dataReceiver));

            Stream = stream;
            DataReceiver = dataReceiver;
            // Every read reuses this one buffer, so a segment handed to the receiver is only valid
            // until the next read is issued.
            Buffer = new byte[bufferSize];
            // The callback delegate is cached once instead of being created on every read.
            OnStreamRead = OnStreamReadCallback;
        }

        public event EventHandler Disconnected;

        private void OnDisconnected(EventArgs e) => Disconnected?.Invoke(this, e);

        public Stream Stream { get; }

        public IDataReceiver DataReceiver { get; }

        private byte[] Buffer { get; }

        private AsyncCallback OnStreamRead { get; }

        public void Start()
        {
            try
            {
                BeginRead();
            }
            catch
            {
                NotifyDisconnected();
            }
        }

        private void NotifyDisconnected() => OnDisconnected(EventArgs.Empty);

        /// <summary>
        /// Passing this as the state lets the static callback recover the instance.
        /// </summary>
        private IAsyncResult BeginRead() => Stream.BeginRead(Buffer, 0, Buffer.Length, OnStreamRead, this);

        private ArraySegment<byte> EndRead(IAsyncResult ar)
        {
            var count = Stream.EndRead(ar);
            return new ArraySegment<byte>(Buffer, 0, count);
        }

        private void Feed(ArraySegment<byte> data)
        {
            // A segment can hold the end of one message and the start of the next, so after
            // Completed the receiver is reset and fed the remaining bytes.
            do
            {
                var result = DataReceiver.AddDataSegment(ref data);
                if (result == AddDataResult.Completed)
                {
                    DataReceiver.Reset();
                }
            } while (data.Count > 0);
        }

        /// <summary>
        /// Hook that sees the raw bytes before the receiver parses them.
        /// </summary>
        protected virtual void OnDataReceived(ArraySegment<byte> buffer) { }

        private static void OnStreamReadCallback(IAsyncResult ar)
        {
            var state = (AsyncStreamReaderState)ar.AsyncState;
            ArraySegment<byte> buffer;
            try
            {
                buffer = state.EndRead(ar);
            }
            catch
            {
                state.NotifyDisconnected();
                return;
            }
            // A zero-byte read means the stream has ended.
            if (buffer.Count == 0)
            {
                state.NotifyDisconnected();
                return;
            }
            try
            {
                state.OnDataReceived(buffer);
                state.Feed(buffer);
            }
            catch
            {
                state.NotifyDisconnected();
                return;
            }
            try
            {
                // The next read is issued only after the shared buffer has been fully consumed.
                state.BeginRead();
            }
            catch
            {
                state.NotifyDisconnected();
            }
        }
    }
}
