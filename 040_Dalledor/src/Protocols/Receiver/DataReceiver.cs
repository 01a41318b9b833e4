/*
 * Collects incoming bytes until a deserializer has the exact amount it needs, then keeps the
 * decoded value for GetData. A fixed-size deserializer fixes the receiver's Size. A variable one
 * starts at Size 0 and expects Size to be set from outside. When a single incoming segment holds
 * enough bytes, it is decoded in place. Otherwise bytes are copied into a ReceiverBuffer until it
 * is full. The static DataReceiver class builds receivers from the default deserializers, with or
 * without a length prefix.
 */
using System;

namespace Dalledor.Protocols.Receiver
{
    public class DataReceiver<T> : DataReceiverBase, IDataReceiver<T>
    {
        /// <summary>
        /// Holds the last decoded value. GetData only returns it while State is Completed.
        /// </summary>
        private T _data;

        public DataReceiver(SharedBufferProvider sharedBufferProvider, IDataDeserializer<T> dataParser)
        {
            Verify.Argument.IsNotNull(sharedBufferProvider, nameof(sharedBufferProvider));
            Verify.Argument.IsNotNull(dataParser, nameof(dataParser));

            Buffer = new ReceiverBuffer(sharedBufferProvider);
            Deserializer = dataParser;

            // The deserializer's FixedSize determines whether the receiver is fixed or variable
            // size. For example, an int deserializer gives Size 4 and FixedSize type.
            if (dataParser.FixedSize is Int32 size)
            {
                SetSize(size, DataReceiverDataType.FixedSize);
            }
            else
            {
                SetSize(0, DataReceiverDataType.VariableSize);
            }
        }

        private ReceiverBuffer Buffer { get; }

        private IDataDeserializer<T> Deserializer { get; }

        #region Overrides

        /// <summary>
        /// Goes straight to deserialization when nothing is buffered yet and the segment alone
        /// suffices. Otherwise it copies into the buffer and decodes once the buffer is full.
        /// </summary>
        protected override AddDataResult AddDataSegmentCore(ref ArraySegment<Byte> data)
        {
            if (Buffer.IsEmpty)
            {
                // With Size 4 and a 10-byte segment, the first 4 bytes are decoded. Because data
                // is passed by reference, the remaining 6 bytes stay in data for the caller's next
                // receiver.
                if (data.Count > Size)
                {
                    // A zero Size decodes an empty segment and leaves all incoming bytes
                    // untouched.
                    if (Size == 0)
                    {
                        _data = Deserializer.Deserialize(new ArraySegment<Byte>());
                    }
                    else
                    {
                        _data = Deserializer.Deserialize(Utility.Slice(ref data, Size));
                    }

                    return AddDataResult.Completed;
                }
                else if (data.Count == Size)
                {
                    _data = Deserializer.Deserialize(data);
                    // The whole segment has been consumed, so data is emptied to report that back
                    // to the caller.
                    data = new ArraySegment<Byte>();

                    return AddDataResult.Completed;
                }
                else
                {
                    // Only reached with a segment shorter than Size, so Size is positive here, as
                    // ReceiverBuffer.Initialize requires.
                    Buffer.Initialize(Size);
                }
            }

            Buffer.Add(ref data);

            if (Buffer.IsFull)
            {
                _data = Deserializer.Deserialize(Buffer.ArraySegment);
                // Resetting lets the next value start on a fresh buffer through the IsEmpty
                // branch.
                Buffer.Reset();

                return AddDataResult.Completed;
            }

            return AddDataResult.MoreDataRequired;
        }

        protected override void ResetCore()
        {
            this.Buffer.Reset();
            this._data = default;

            base.ResetCore();
        }

        #endregion

        public T GetData()
        {
            Verify.State.IsTrue(State == DataReceiverState.Completed, "Data was not received.");

            return _data;
        }
    }

    public static class DataReceiver
    {
        /// <summary>
        /// Throws through GetDefault if T has no default deserializer.
        /// </summary>
        public static IDataReceiver<T> CreateDefault<T>(SharedBufferProvider sharedBufferProvider)
        {
            Verify.Argument.IsNotNull(sharedBufferProvider, nameof(sharedBufferProvider));

            IDataDeserializer<T> dataParser = DataDeserializer.GetDefault<T>();

            return new DataReceiver<T>(sharedBufferProvider, dataParser);
        }

        /// <summary>
        /// Wraps the default receiver so that a 4-byte Int32 length is read first.
        /// </summary>
        public static IDataReceiver<T> CreateDefaultLengthPrefixed<T>(SharedBufferProvider sharedBufferProvider)
        {
            Verify.Argument.IsNotNull(sharedBufferProvider, nameof(sharedBufferProvider));

            IDataReceiver<T> dataReceiver = CreateDefault<T>(sharedBufferProvider);

            return new LengthPrefixedDataReceiver<T>(sharedBufferProvider, dataReceiver);
        }
    }
}
