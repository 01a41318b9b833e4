/*
 * Reads a length prefix with an Int32 receiver, assigns that length to the inner receiver's Size,
 * and then forwards the remaining bytes to the inner receiver. _lengthReceived records which phase
 * is active. The length and payload may arrive split across any number of segments. A fixed-size
 * inner receiver makes the whole receiver fixed size, and its Size is the prefix plus the payload.
 */
using System;
using System.IO;

namespace Dalledor.Protocols.Receiver
{
    public abstract class LengthPrefixedDataReceiverBase<TDataReceiver> : DataReceiverBase
        where TDataReceiver : class, IDataReceiver
    {
        private readonly IDataReceiver<Int32> _sizeReceiver;

        protected readonly TDataReceiver _dataReceiver;
        /// <summary>
        /// False while the prefix is still being read. Reset sets it back to false.
        /// </summary>
        private Boolean _lengthReceived;

        protected LengthPrefixedDataReceiverBase(SharedBufferProvider sharedBufferProvider, TDataReceiver dataReceiver)
        {
            Verify.Argument.IsNotNull(sharedBufferProvider, nameof(sharedBufferProvider));
            Verify.Argument.IsNotNull(dataReceiver, nameof(dataReceiver));

            _sizeReceiver = DataReceiver.CreateDefault<Int32>(sharedBufferProvider);
            _dataReceiver = dataReceiver;

            // For example, an inner int receiver gives 4 + 4 = 8 bytes in total. A variable inner
            // receiver leaves this receiver variable size.
            if (_dataReceiver.DataType == DataReceiverDataType.FixedSize)
            {
                SetSize(_dataReceiver.Size + _sizeReceiver.Size, DataReceiverDataType.FixedSize);
            }
        }

        #region DataReceiverBase

        protected override AddDataResult AddDataSegmentCore(ref ArraySegment<Byte> data)
        {
            if (!_lengthReceived)
            {
                // The size receiver takes only its 4 bytes and leaves the rest of data for the
                // payload.
                AddDataResult sizeResult = this._sizeReceiver.AddDataSegment(ref data);

                switch (sizeResult)
                {
                    case AddDataResult.MoreDataRequired:
                    {
                        return AddDataResult.MoreDataRequired;
                    }
                    case AddDataResult.Completed:
                    {
                        _lengthReceived = true;

                        Int32 length = this._sizeReceiver.GetDataAndReset();
                        if (length < 0)
                        {
                            throw new InvalidDataException("Negative length received.");
                        }
                        // For a fixed-size inner receiver, this succeeds only if the length equals
                        // its fixed Size. Any other length fails the Size setter's check.
                        _dataReceiver.Size = length;

                        // A zero length would never get payload bytes forwarded, so the inner
                        // receiver is completed here with an empty segment.
                        if (length == 0)
                        {
                            ArraySegment<Byte> empty = new ArraySegment<Byte>();
                            if (_dataReceiver.AddDataSegment(ref empty) != AddDataResult.Completed)
                            {
                                throw new InvalidOperationException("Receiver failed to complete with data length = 0.");
                            }
                            return AddDataResult.Completed;
                        }

                        break;
                    }
                    default: throw new NotSupportedException("Unknown AddDataSegment() result.");
                }
            }

            // With no bytes left after the prefix, the inner receiver is not called and the result
            // is MoreDataRequired.
            if (data.Count > 0)
            {
                return _dataReceiver.AddDataSegment(ref data);
            }

            return AddDataResult.MoreDataRequired;
        }

        protected override void ResetCore()
        {
            this._sizeReceiver.Reset();
            this._dataReceiver.Reset();
            this._lengthReceived = false;

            base.ResetCore();
        }

        #endregion
    }
}
