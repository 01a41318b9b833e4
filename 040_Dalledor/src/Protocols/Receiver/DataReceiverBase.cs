/*
 * Base for receivers that consume bytes segment by segment. It tracks a state of NoDataReceived,
 * MoreDataRequired or Completed, along with a byte Size and whether that size is fixed. Subclasses
 * implement AddDataSegmentCore and may extend ResetCore. AddDataSegment maps each result onto
 * State and raises Completed. Reset must be called before a completed receiver accepts data again,
 * and before Size can be changed.
 */
using System;

namespace Dalledor.Protocols.Receiver
{
    public abstract class DataReceiverBase : IDataReceiver
    {
        private Int32 _size;

        protected DataReceiverBase() { }

        public event EventHandler Completed;

        protected abstract AddDataResult AddDataSegmentCore(ref ArraySegment<Byte> data);

        #region IDataReceiver

        public event EventHandler SizeChanged;

        protected virtual void OnSizeChanged(EventArgs e)
        {
            SizeChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Lets subclasses set Size and DataType without the checks in the public setter.
        /// SizeChanged fires only when the value actually differs.
        /// </summary>
        protected void SetSize(Int32 size, DataReceiverDataType type)
        {
            Verify.Argument.IsNotNegative(size, nameof(size));

            if (_size != size)
            {
                _size = size;
                OnSizeChanged(EventArgs.Empty);
            }
            DataType = type;
        }

        /// <summary>
        /// Assigning the current value is allowed in any state. A different value requires a
        /// variable-size receiver in the NoDataReceived state, plus a non-negative value.
        /// </summary>
        public Int32 Size
        {
            get { return _size; }
            set
            {
                if (_size != value)
                {
                    Verify.State.IsTrue(DataType == DataReceiverDataType.VariableSize, "This receiver does not support variable data length.");
                    Verify.State.IsTrue(State == DataReceiverState.NoDataReceived, "Must reset first.");
                    Verify.Argument.IsNotNegative(value, nameof(value));

                    _size = value;
                    OnSizeChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Rejects further data once Completed. The Completed event is raised after State has
        /// already switched, so handlers see the final state.
        /// </summary>
        public AddDataResult AddDataSegment(ref ArraySegment<Byte> data)
        {
            Verify.State.IsTrue(State != DataReceiverState.Completed, "This receiver is already filled with data.");

            AddDataResult result = AddDataSegmentCore(ref data);
            switch (result)
            {
                case AddDataResult.MoreDataRequired:
                    State = DataReceiverState.MoreDataRequired;
                    break;
                case AddDataResult.Completed:
                    State = DataReceiverState.Completed;
                    OnCompleted(EventArgs.Empty);
                    break;
            }
            return result;
        }

        public DataReceiverState State { get; private set; }

        protected virtual void ResetCore() { }

        /// <summary>
        /// State is set before ResetCore so that state-checked setters, such as Size, accept
        /// changes made during the reset. It is set again afterwards so that the receiver ends in
        /// NoDataReceived.
        /// </summary>
        public void Reset()
        {
            if (State != DataReceiverState.NoDataReceived)
            {
                State = DataReceiverState.NoDataReceived;

                ResetCore();

                State = DataReceiverState.NoDataReceived;
            }
        }

        #endregion

        /// <summary>
        /// Receivers start as variable size until a subclass calls SetSize.
        /// </summary>
        public DataReceiverDataType DataType { get; private set; } = DataReceiverDataType.VariableSize;

        protected virtual void OnCompleted(EventArgs e)
        {
            Completed?.Invoke(this, e);
        }
    }
}
