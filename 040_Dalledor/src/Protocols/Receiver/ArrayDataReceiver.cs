/*
 * Decodes an array sent as an int element count followed by that many elements, from byte segments
 * that may split anywhere. A default int receiver reads the count first, then the element receiver
 * reads one element after another into a list, and the list becomes the result array once the
 * count is reached. Progress is kept in fields between AddDataSegmentCore calls, so a count or
 * element cut across segments resumes where it stopped. GetData checks that State is Completed
 * before returning the array.
 */
using Dalledor.Protocols.Receiver;
using System;
using System.Collections.Generic;
using System.IO;

namespace Dalledor.Protocols.Receiver
{
    /// <summary>
    /// Represents a receiver which translates a received stream of bytes to an array of type <typeparamref name="T"/>.
    /// </summary>
    /// <typeparam name="T">The type of array element.</typeparam>
    public class ArrayDataReceiver<T> : DataReceiverBase, IDataReceiver<T[]>
    {
        /// <summary>
        /// Reads the int count that comes before the elements.
        /// </summary>
        private readonly IDataReceiver<int> _sizeReceiver;
        private readonly IDataReceiver<T> _elementDataReceiver;
        /// <summary>
        /// Number of elements already added to _items; compared against _size to detect the end.
        /// </summary>
        private int _index;
        private int _size;
        /// <summary>
        /// Null while the count is still being read; once set, the loop switches to element mode.
        /// </summary>
        private List<T> _items;
        private T[] _data;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArrayDataReceiver{T}"/> class 
        /// with the specified shared buffer provider and element data deserializer.
        /// </summary>
        public ArrayDataReceiver(SharedBufferProvider sharedBufferProvider, IDataDeserializer<T> elementDataParser)
        {
            // The first constructor wraps the given parser in a new DataReceiver, while the second
            // uses the given element receiver as is.
            _sizeReceiver = DataReceiver.CreateDefault<int>(sharedBufferProvider);
            _elementDataReceiver = new DataReceiver<T>(sharedBufferProvider, elementDataParser);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArrayDataReceiver{T}"/> class 
        /// with the specified shared buffer provider and element receiver.
        /// </summary>
        public ArrayDataReceiver(SharedBufferProvider sharedBufferProvider, IDataReceiver<T> elementDataReceiver)
        {
            _sizeReceiver = DataReceiver.CreateDefault<int>(sharedBufferProvider);
            _elementDataReceiver = elementDataReceiver;
        }

        protected override AddDataResult AddDataSegmentCore(ref ArraySegment<byte> data)
        {
            // One segment may hold the count and several elements, so the loop keeps going until
            // either the input runs out or the array completes.
            while (data.Count > 0)
            {
                if (_items == null)
                {
                    var result = _sizeReceiver.AddDataSegment(ref data);
                    switch (result)
                    {
                        case AddDataResult.MoreDataRequired:
                            return AddDataResult.MoreDataRequired;
                        case AddDataResult.Completed:
                            // Resetting here leaves the size receiver ready for the next array's
                            // count.
                            var size = _sizeReceiver.GetDataAndReset();
                            if (size < 0)
                            {
                                throw new InvalidDataException("Array size cannot be negative.");
                            }
                            _size = size;
                            _items = new List<T>();

                            // A zero count finishes at once with an empty array, and the element
                            // receiver is never called.
                            if (size == 0)
                            {
                                _data = new T[0];
                                return AddDataResult.Completed;
                            }
                            break;
                    }
                }
                else
                {
                    var result = _elementDataReceiver.AddDataSegment(ref data);
                    switch (result)
                    {
                        case AddDataResult.MoreDataRequired:
                            return AddDataResult.MoreDataRequired;
                        case AddDataResult.Completed:
                            // For example, with a count of 3, the third Completed raises _index to
                            // 3, which equals _size, so the items are copied into _data.
                            _items.Add(_elementDataReceiver.GetDataAndReset());
                            _index++;
                            if (_index >= _size)
                            {
                                _data = _items.ToArray();
                                return AddDataResult.Completed;
                            }
                            break;
                    }
                }
            }
            // Input ran out exactly on a boundary, such as right after the count of a non-empty
            // array.
            return AddDataResult.MoreDataRequired;
        }

        protected override void ResetCore()
        {
            _data = null;
            // Clearing _items sends the next call back to reading a count.
            _items = null;
            _size = 0;
            _index = 0;
            _sizeReceiver.Reset();
        }

        public T[] GetData()
        {
            Verify.State.IsTrue(State == DataReceiverState.Completed, "Data was not received.");
            return _data;
        }
    }
}
