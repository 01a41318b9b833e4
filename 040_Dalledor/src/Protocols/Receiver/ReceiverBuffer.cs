/*
 * Accumulates bytes into a segment taken from a SharedBufferProvider. _free tracks the unfilled
 * tail of that segment. Initialize must be called before Add. Reset drops the segment, so a later
 * Initialize allocates again.
 */
using System;

namespace Dalledor.Protocols.Receiver
{
    public class ReceiverBuffer
    {
        /// <summary>
        /// This is the unfilled tail of ArraySegment. Each Add shrinks it, and when it is empty the
        /// buffer is full.
        /// </summary>
        private ArraySegment<Byte> _free;

        public ReceiverBuffer(SharedBufferProvider sharedBufferProvider)
        {
            Verify.Argument.IsNotNull(sharedBufferProvider, nameof(sharedBufferProvider));

            SharedBufferProvider = sharedBufferProvider;
        }

        /// <summary>
        /// Requires a positive size. It allocates only when the current segment has a different
        /// length, and always starts the buffer empty.
        /// </summary>
        public void Initialize(Int32 size)
        {
            Verify.Argument.IsPositive(size, nameof(size));

            ArraySegment<Byte> arraySegment = this.ArraySegment;
            if (arraySegment.Count != size)
            {
                this.ArraySegment = arraySegment = SharedBufferProvider.Allocate(size);
            }
            this._free = this.ArraySegment;
        }

        private SharedBufferProvider SharedBufferProvider { get; }

        public ArraySegment<Byte> ArraySegment { get; private set; }

        public Boolean IsFull
        {
            get { return this._free.Count == 0; }
        }

        public Boolean IsEmpty
        {
            // This also holds after Reset, when both counts are 0.
            get { return this._free.Count == ArraySegment.Count; }
        }

        public Int32 BufferedCount
        {
            get { return ArraySegment.Count - _free.Count; }
        }

        /// <summary>
        /// Utility.Copy receives both segments by reference, so the bytes copied leave data and
        /// fill _free.
        /// </summary>
        public void Add(ref ArraySegment<Byte> data)
        {
            Utility.Copy(ref data, ref _free);
        }

        /// <summary>
        /// Both the segment and the free part are cleared, so IsEmpty becomes true again.
        /// </summary>
        public void Reset()
        {
            this._free = this.ArraySegment = new ArraySegment<Byte>();
        }
    }
}
