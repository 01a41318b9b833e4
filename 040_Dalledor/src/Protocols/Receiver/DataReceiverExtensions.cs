/*
 * Helpers layered on IDataReceiver<T>. They add a length prefix, read a completed value and reset
 * the receiver in one call, or read a value that may never have arrived. The optional readers
 * treat "nothing received" as a default value, and they throw when only part of the data arrived.
 */
using System;

namespace Dalledor.Protocols.Receiver
{
    public static class DataReceiverExtensions
    {
        /// <summary>
        /// Wraps the receiver in a LengthPrefixedDataReceiver.
        /// </summary>
        public static IDataReceiver<T> WithLengthPrefix<T>(this IDataReceiver<T> dataReceievr, SharedBufferProvider sharedBufferProvider)
        {
            Verify.Argument.IsNotNull(dataReceievr, nameof(dataReceievr));
            Verify.Argument.IsNotNull(sharedBufferProvider, nameof(sharedBufferProvider));

            return new LengthPrefixedDataReceiver<T>(sharedBufferProvider, dataReceievr);
        }

        /// <summary>
        /// GetData runs before Reset, so the value is read before ResetCore clears it. It fails if
        /// the receiver has not completed.
        /// </summary>
        public static T GetDataAndReset<T>(this IDataReceiver<T> dataReceiver)
        {
            Verify.Argument.IsNotNull(dataReceiver, nameof(dataReceiver));

            T data = dataReceiver.GetData();
            dataReceiver.Reset();

            return data;
        }

        /// <summary>
        /// Returns defaultValue only when no bytes arrived at all. A completed receiver is read,
        /// then reset.
        /// </summary>
        public static T GetOptionalDataAndReset<T>(this IDataReceiver<T> dataReceiver, T defaultValue = default(T))
        {
            Verify.Argument.IsNotNull(dataReceiver, nameof(dataReceiver));

            switch (dataReceiver.State)
            {
                case DataReceiverState.NoDataReceived: return defaultValue;
                case DataReceiverState.MoreDataRequired: throw new InvalidOperationException("Receiver has partial data.");
                case DataReceiverState.Completed:
                    {
                        T data = dataReceiver.GetData();
                        dataReceiver.Reset();

                        return data;
                    }
                default: throw new NotSupportedException("Unsupported receiver state.");
            }
        }

        /// <summary>
        /// Same as GetOptionalDataAndReset, but the receiver stays Completed, so it must be reset
        /// before it is reused.
        /// </summary>
        public static T GetOptionalData<T>(this IDataReceiver<T> dataReceiver, T defaultValue = default(T))
        {
            Verify.Argument.IsNotNull(dataReceiver, nameof(dataReceiver));

            switch (dataReceiver.State)
            {
                case DataReceiverState.NoDataReceived: return defaultValue;
                case DataReceiverState.MoreDataRequired: throw new InvalidOperationException("Receiver has partial data.");
                case DataReceiverState.Completed: return dataReceiver.GetData();
                default: throw new NotSupportedException("Unsupported receiver state.");
            }
        }
    }
}
