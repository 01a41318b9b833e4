/*
 * Consumes and discards Size bytes, counting them instead of storing them. It is variable size, so
 * Size must be set before data arrives.
 */
using System;

namespace Dalledor.Protocols.Receiver
{
    public class VoidDataReceiver : DataReceiverBase
    {
        private Int32 _count;

        public VoidDataReceiver()
        {
            SetSize(0, DataReceiverDataType.VariableSize);
        }

        protected override AddDataResult AddDataSegmentCore(ref ArraySegment<Byte> data)
        {
            // With Size 10 and 7 bytes already counted, a 5-byte segment adds 3. Those 3 are
            // trimmed from data, 2 bytes are left for the caller, and the receiver completes.
            Int32 add = System.Math.Min(Size - _count, data.Count);
            if (add > 0)
            {
                this._count += add;
                Utility.TrimStart(ref data, add);
            }

            // If Size is 0, the receiver completes immediately, even for an empty segment.
            if (this._count < Size)
            {
                return AddDataResult.MoreDataRequired;
            }
            return AddDataResult.Completed;
        }

        protected override void ResetCore()
        {
            this._count = 0;
        }
    }
}
