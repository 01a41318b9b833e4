/*
 * Reads an int length followed by that many raw bytes into an array, across any number of
 * segments. _data is null while the length is being read, and non-null during the payload. The
 * array starts empty and grows by doubling, capped at the declared length, so memory follows the
 * bytes that actually arrive rather than the declared length alone. GetData requires the Completed
 * state.
 */
using System;
using System.IO;

namespace Dalledor.Protocols.Receiver
{
    /// <summary>
    /// Represents a receiver which translates a received stream of bytes to an array of bytes.
    /// </summary>
    public class ByteArrayDataReceiver : DataReceiverBase, IDataReceiver<byte[]>
    {
        private readonly IDataReceiver<int> _sizeReceiver;
        private byte[] _data;
        private int _size;
        private int _received;

        /// <summary>
        /// Initializes a new instance of the <see cref="ByteArrayDataReceiver" /> class with the specified shared buffer provider.
        /// </summary>
        public ByteArrayDataReceiver(SharedBufferProvider sharedBufferProvider)
        {
            Verify.Argument.IsNotNull(sharedBufferProvider, nameof(sharedBufferProvider));
            _sizeReceiver = DataReceiver.CreateDefault<int>(sharedBufferProvider);
        }

        protected override AddDataResult AddDataSegmentCore(ref ArraySegment<byte> data)
        {
            while (data.Count > 0)
            {
                if (_data == null)
                {
                    var result = _sizeReceiver.AddDataSegment(ref data);
                    switch (result)
                    {
                        case AddDataResult.MoreDataRequired:
                            return AddDataResult.MoreDataRequired;
                        case AddDataResult.Completed:
                            var size = _sizeReceiver.GetDataAndReset();
                            if (size < 0)
                            {
                                throw new InvalidDataException("Array size cannot be negative.");
                            }
                            _size = size;
                            _received = 0;
                            // An empty array marks the switch to the payload phase.
                            _data = new byte[0];
                            // A zero length completes at once with an empty array.
                            if (size == 0) { return AddDataResult.Completed; }
                            break;
                    }
                }
                else
                {
                    // Copies only what this array still needs; any surplus stays in data for the
                    // caller.
                    var count = System.Math.Min(_size - _received, data.Count);
                    EnsureCapacity(_received + count);
                    Buffer.BlockCopy(data.Array, data.Offset, _data, _received, count);
                    data = new ArraySegment<byte>(data.Array, data.Offset + count, data.Count - count);
                    _received += count;
                    // After one copy, either the segment is exhausted or the array is full, so the
                    // method returns either way.
                    if (_received < _size) { return AddDataResult.MoreDataRequired; }
                    return AddDataResult.Completed;
                }
            }
            return AddDataResult.MoreDataRequired;
        }

        private void EnsureCapacity(int required)
        {
            if (_data.Length >= required) { return; }
            // For example, with size 1000, length 0 and required 100, min(1000, 0) is 0, so the
            // capacity becomes 100. Next, with required 150, min(1000, 200) gives 200. The long
            // multiply keeps the doubling from overflowing.
            var capacity = System.Math.Max(required, (int)System.Math.Min(_size, (long)_data.Length * 2));
            Array.Resize(ref _data, capacity);
        }

        protected override void ResetCore()
        {
            _data = null;
            _size = 0;
            _received = 0;
        }

        public byte[] GetData()
        {
            Verify.State.IsTrue(State == DataReceiverState.Completed, "Data was not received.");
            return _data;
        }
    }
}
