/*
 * Demultiplexes tagged sections: an id of type T is read by the id receiver, the receiver mapped
 * to that id is chosen, and the following bytes go to it until it completes. Ids with no mapping
 * go to a default LengthPrefixedDataReceiver that wraps a VoidDataReceiver. When Size is zero, one
 * id plus one section completes the message. When Size is positive, id and section pairs repeat
 * until Size bytes have been consumed. State is kept in fields, so an id or section split across
 * segments resumes on the next call.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.Protocols.Receiver
{
    /// <summary>
    /// Represents a receiver which delegates the receive operation to another receiver
    /// depending on the prepended id of operation.
    /// </summary>
    /// <typeparam name="T">The type of operation id.</typeparam>
    public class BranchingDataReceiver<T> : DataReceiverBase
    {
        private readonly IDataReceiver<T> _idReceiver;
        private readonly IDataReceiver _defaultReceiver;
        /// <summary>
        /// Null means the next bytes are an id; otherwise they belong to this receiver's section.
        /// </summary>
        private IDataReceiver _currentReceiver;
        /// <summary>
        /// Bytes consumed in the current message; only counted when Size is positive.
        /// </summary>
        private int _received;
        private readonly Dictionary<T, IDataReceiver> _receivers;

        /// <summary>
        /// Initializes a new instance of the <see cref="BranchingDataReceiver{T}"/> class with the specified shared buffer provider.
        /// </summary>
        public BranchingDataReceiver(SharedBufferProvider sharedBufferProvider)
        {
            Verify.Argument.IsNotNull(sharedBufferProvider, nameof(sharedBufferProvider));
            _idReceiver = DataReceiver.CreateDefault<T>(sharedBufferProvider);
            _defaultReceiver = new LengthPrefixedDataReceiver(sharedBufferProvider, new VoidDataReceiver());
            _receivers = new Dictionary<T, IDataReceiver>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BranchingDataReceiver{T}"/> class 
        /// with the specified shared buffer provider and receiver for the id section.
        /// </summary>
        public BranchingDataReceiver(SharedBufferProvider sharedBufferProvider, IDataReceiver<T> idReceiver)
        {
            Verify.Argument.IsNotNull(sharedBufferProvider, nameof(sharedBufferProvider));
            Verify.Argument.IsNotNull(idReceiver, nameof(idReceiver));
            _idReceiver = idReceiver;
            _defaultReceiver = new LengthPrefixedDataReceiver(sharedBufferProvider, new VoidDataReceiver());
            _receivers = new Dictionary<T, IDataReceiver>();
        }

        /// <summary>
        /// Maps specified id of a section and data receiver for that section.
        /// </summary>
        public void Map(T sectionId, IDataReceiver dataReceiver)
        {
            // Passing null removes the mapping, so that id falls back to the default receiver.
            if (dataReceiver == null)
            {
                _receivers.Remove(sectionId);
                return;
            }
            _receivers[sectionId] = dataReceiver;
        }

        /// <summary>
        /// Maps specified id and data receiver pairs.
        /// </summary>
        public void Map(IReadOnlyDictionary<T, IDataReceiver> map)
        {
            Verify.Argument.IsNotNull(map, nameof(map));
            // Entries are applied in enumeration order; a null value removes the key instead of
            // storing null.
            foreach (var entry in map)
            {
                if (entry.Value != null)
                {
                    _receivers[entry.Key] = entry.Value;
                }
                else
                {
                    _receivers.Remove(entry.Key);
                }
            }
        }

        private AddDataResult AddData(IDataReceiver dataReceiver, ref ArraySegment<byte> data)
        {
            // Consumption is measured as the drop in the segment's count. For example, 10 bytes in
            // and 4 left adds 6 to _received.
            if (Size > 0)
            {
                var count1 = data.Count;
                var result = dataReceiver.AddDataSegment(ref data);
                var count2 = data.Count;
                _received += count1 - count2;
                return result;
            }
            return dataReceiver.AddDataSegment(ref data);
        }

        protected override AddDataResult AddDataSegmentCore(ref ArraySegment<byte> data)
        {
            // The loop stops when the input runs out or, in sized mode, when _received reaches
            // Size.
            while (data.Count > 0 && (Size == 0 || _received < Size))
            {
                if (_currentReceiver == null)
                {
                    var result = AddData(_idReceiver, ref data);
                    switch (result)
                    {
                        case AddDataResult.MoreDataRequired:
                            return AddDataResult.MoreDataRequired;
                        case AddDataResult.Completed:
                            var id = _idReceiver.GetDataAndReset();

                            // A missing id, or a null value, selects the default receiver.
                            if (!_receivers.TryGetValue(id, out _currentReceiver) || _currentReceiver == null)
                            {
                                _currentReceiver = _defaultReceiver;
                            }
                            // The chosen receiver is reset before its first byte, so state left
                            // from an earlier section does not carry over.
                            _currentReceiver.Reset();
                            break;
                    }
                }
                else
                {
                    var result = AddData(_currentReceiver, ref data);
                    switch (result)
                    {
                        case AddDataResult.MoreDataRequired:
                            return AddDataResult.MoreDataRequired;
                        case AddDataResult.Completed:
                            _currentReceiver = null;
                            // In unsized mode one section is a whole message; any bytes left stay
                            // in data for the caller.
                            if (Size == 0) { return AddDataResult.Completed; }
                            break;
                    }
                }
            }
            // For example, with Size 20 and sections that consume 8 and 12 bytes, _received
            // reaches 20 and the message completes.
            if (Size != 0 && _received >= Size)
            {
                return AddDataResult.Completed;
            }
            return AddDataResult.MoreDataRequired;
        }

        protected override void ResetCore()
        {
            // Resets every mapped receiver and the default one, along with the branching state.
            foreach (var receiver in _receivers.Values)
            {
                receiver.Reset();
            }
            _currentReceiver = null;
            _received = 0;
            _defaultReceiver.Reset();
        }
    }
}
