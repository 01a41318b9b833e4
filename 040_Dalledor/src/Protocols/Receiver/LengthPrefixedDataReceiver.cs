/*
 * Receivers that read an Int32 length and then that many bytes into an inner receiver. The
 * non-generic form wraps any IDataReceiver. The generic form also exposes the inner receiver's
 * decoded value. One of its constructors builds the inner DataReceiver from a deserializer.
 */
namespace Dalledor.Protocols.Receiver
{
    public class LengthPrefixedDataReceiver : LengthPrefixedDataReceiverBase<IDataReceiver>
    {
        public LengthPrefixedDataReceiver(SharedBufferProvider sharedBufferProvider, IDataReceiver dataReceiver)
            : base(sharedBufferProvider, dataReceiver)
        { }
    }

    public class LengthPrefixedDataReceiver<T> : LengthPrefixedDataReceiverBase<IDataReceiver<T>>, IDataReceiver<T>
    {
        public LengthPrefixedDataReceiver(SharedBufferProvider sharedBufferProvider, IDataDeserializer<T> dataParser)
            : base(sharedBufferProvider, new DataReceiver<T>(sharedBufferProvider, dataParser))
        { }

        public LengthPrefixedDataReceiver(SharedBufferProvider sharedBufferProvider, IDataReceiver<T> dataReceiver)
            : base(sharedBufferProvider, dataReceiver)
        { }

        #region IDataReceiver<T>

        /// <summary>
        /// This checks the outer state, so the value is unavailable until both the length and the
        /// payload have arrived.
        /// </summary>
        public T GetData()
        {
            Verify.State.IsTrue(State == DataReceiverState.Completed, "Data was not received.");

            return _dataReceiver.GetData();
        }

        #endregion
    }
}
