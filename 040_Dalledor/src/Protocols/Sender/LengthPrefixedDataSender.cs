/*
 * Prefixes a wrapped sender's output with its byte count as an int, building on
 * PrefixedDataSenderBase. The prefix is set from the wrapped sender's Size at construction and
 * again on every SizeChanged event.
 */
using System;

namespace Dalledor.Protocols.Sender
{
    public class LengthPrefixedDataSender : PrefixedDataSenderBase<int, IDataSender>
    {
        public LengthPrefixedDataSender(SharedBufferProvider sharedBufferProvider, IDataSender dataSender)
            : base(sharedBufferProvider, dataSender) => SetPrefixValue(_dataSender.Size);

        protected override void OnDataSenderSizeChanged(object sender, EventArgs e)
        {
            // SetPrefixValue requires the NotStarted state, so the wrapped sender's size can only
            // change while this sender has not started.
            SetPrefixValue(_dataSender.Size);
            base.OnDataSenderSizeChanged(sender, e);
        }
    }

    public class LengthPrefixedDataSender<T> : PrefixedDataSenderBase<int, IDataSender<T>>, IDataSender<T>
    {
        public LengthPrefixedDataSender(SharedBufferProvider sharedBufferProvider, IDataSender<T> dataSender)
            : base(sharedBufferProvider, dataSender) => SetPrefixValue(_dataSender.Size);

        protected override void OnDataSenderSizeChanged(object sender, EventArgs e)
        {
            SetPrefixValue(_dataSender.Size);
            base.OnDataSenderSizeChanged(sender, e);
        }

        public void SetData(T data)
        {
            // The data can only change before sending starts; Reset must come first.
            Verify.State.IsTrue(State == DataSenderState.NotStarted, "Must reset first.");
            _dataSender.SetData(data);
        }
    }
}
