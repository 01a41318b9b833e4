/*
 * Feeds incoming bytes through a list of receivers in order. Each receiver gets bytes only after
 * the one before it has completed. _currentReceiver indexes the active receiver. Assigning
 * Receivers recomputes the total size, which is fixed only when every child is fixed size. Reset
 * rewinds to the first child and resets all children.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.Protocols.Receiver
{
    public class SequentialDataReceiver : DataReceiverBase
    {
        /// <summary>
        /// Index of the receiver that gets the next bytes. Reset sets it back to 0.
        /// </summary>
        private Int32 _currentReceiver;

        private IReadOnlyList<IDataReceiver> _receivers;

        protected SequentialDataReceiver() { }

        public SequentialDataReceiver(IReadOnlyList<IDataReceiver> receivers)
        {
            Receivers = receivers;
        }

        protected IReadOnlyList<IDataReceiver> Receivers
        {
            get { return _receivers; }
            set
            {
                // Children can only be replaced while nothing has been received.
                Verify.State.IsTrue(State == DataReceiverState.NoDataReceived, "Must reset first.");

                _receivers = value;

                if (_receivers != null && _receivers.Count > 0)
                {
                    Int32 size = 0;
                    for (Int32 i = 0; i < _receivers.Count; i++)
                    {
                        // For example, children of 4 and 8 fixed bytes give a fixed total of 12.
                        switch (_receivers[i].DataType)
                        {
                            case DataReceiverDataType.FixedSize:
                                size += _receivers[i].Size;
                                break;
                            case DataReceiverDataType.VariableSize:
                                // One variable-size child makes the whole sequence variable size
                                // with Size 0, and the sum is abandoned.
                                SetSize(0, DataReceiverDataType.VariableSize);
                                return;
                        }
                    }
                    SetSize(size, DataReceiverDataType.FixedSize);
                }
                else
                {
                    // A null or empty list counts as fixed size 0.
                    SetSize(0, DataReceiverDataType.FixedSize);
                }
            }
        }

        #region DataReceiverBase

        protected override AddDataResult AddDataSegmentCore(ref ArraySegment<Byte> data)
        {
            // With no children, the receiver completes at once and leaves data untouched.
            if (Receivers == null || Receivers.Count == 0)
            {
                return AddDataResult.Completed;
            }

            // One segment can complete several children in a row, and each child takes only its
            // own bytes from data.
            while (data.Count > 0)
            {
                AddDataResult result = Receivers[_currentReceiver].AddDataSegment(ref data);
                switch (result)
                {
                    case AddDataResult.MoreDataRequired:
                    {
                        return AddDataResult.MoreDataRequired;
                    }
                    case AddDataResult.Completed:
                    {
                        // Bytes left over after the last child completes remain in data for the
                        // caller.
                        _currentReceiver++;
                        if (_currentReceiver >= Receivers.Count)
                        {
                            return AddDataResult.Completed;
                        }

                        break;
                    }
                }
            }

            return AddDataResult.MoreDataRequired;
        }

        /// <summary>
        /// Every child is reset, not only those that received data.
        /// </summary>
        protected override void ResetCore()
        {
            if (Receivers != null)
            {
                for (Int32 i = 0; i < Receivers.Count; i++)
                {
                    Receivers[i].Reset();
                }
            }
            _currentReceiver = 0;

            base.ResetCore();
        }

        #endregion
    }
}
