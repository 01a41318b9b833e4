using System;

namespace Dalledor.Protocols.Sender
{
    /// <summary>
    /// Represents a data sender which can be turned off.
    /// </summary>
    public abstract class ToggleDataSenderBase<TDataSender> : DataSenderBase
        where TDataSender : class, IDataSender
    {
        protected readonly TDataSender _dataSender;

        private bool _isEnabled;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToggleDataSenderBase{TDataSender}"/> class with the specified breaded data sender.
        /// </summary>
        protected ToggleDataSenderBase(TDataSender dataSender)
        {
            Verify.Argument.IsNotNull(dataSender, nameof(dataSender));
            _isEnabled = true;
            _dataSender = dataSender;
            // While disabled, size changes in the wrapped sender are ignored so that Size stays 0.
            _dataSender.SizeChanged += (s, e) =>
            {
                if (IsEnabled) { SetSize(_dataSender.Size); }
            };
            SetSize(dataSender.Size);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this data sender is enabled.
        /// </summary>
        /// <exception cref="InvalidOperationException">Must reset first.</exception>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled == value) { return; }
                // Switching mid-send would change Size after some bytes were already written.
                Verify.State.IsTrue(State == DataSenderState.NotStarted, "Must reset first.");
                _isEnabled = value;
                if (value)
                {
                    SetSize(_dataSender.Size);
                }
                else
                {
                    SetSize(0);
                }
            }
        }

        protected override FillBufferResult FillBufferCore(ref ArraySegment<byte> buffer)
        {
            // A disabled sender completes at once with no bytes written.
            if (!IsEnabled)
            {
                return FillBufferResult.Completed;
            }

            return _dataSender.FillBuffer(ref buffer);
        }

        protected override void ResetCore()
        {
            // The wrapped sender is reset even while disabled, so it is ready if turned back on.
            _dataSender.Reset();
        }
    }
}
