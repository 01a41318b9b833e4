using System;

namespace Dalledor.Protocols.Sender
{
    /// <summary>
    /// Represents a data sender, which puts given prefix before every data sent.
    /// </summary>
    /// <typeparam name="TPrefix">The type of prefix to put.</typeparam>
    /// <typeparam name="TDataSender">The type of data sender to wrap.</typeparam>
    public class PrefixedDataSenderBase<TPrefix, TDataSender> : DataSenderBase
        where TDataSender : class, IDataSender
    {
        /// <summary>
        /// Serializes the prefix; created from the shared buffer provider with the default sender
        /// for TPrefix.
        /// </summary>
        private readonly IDataSender<TPrefix> _prefixSender;
        private TPrefix _prefix;
        /// <summary>
        /// Set once the prefix bytes are fully written, so later calls resume inside the wrapped
        /// sender's data.
        /// </summary>
        private bool _prefixSent;
        private bool _hasPrefix;
        protected readonly TDataSender _dataSender;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrefixedDataSenderBase{TPrefix, TDataSender}"/> class with the specified shared buffer provider and sender.
        /// </summary>
        public PrefixedDataSenderBase(SharedBufferProvider sharedBufferProvider, TDataSender dataSender)
        {
            Verify.Argument.IsNotNull(sharedBufferProvider, nameof(sharedBufferProvider));
            Verify.Argument.IsNotNull(dataSender, nameof(dataSender));
            _dataSender = dataSender;
            _prefixSender = DataSender.CreateDefault<TPrefix>(sharedBufferProvider);
            // Keeps this sender's Size equal to prefix size plus data size whenever the wrapped
            // sender changes.
            _dataSender.SizeChanged += OnDataSenderSizeChanged;
            UpdateSize();
        }

        protected virtual void OnDataSenderSizeChanged(object sender, EventArgs e) => UpdateSize();

        protected override FillBufferResult FillBufferCore(ref ArraySegment<byte> buffer)
        {
            // Sending without a prefix value throws rather than writing the data alone.
            Verify.State.IsTrue(_hasPrefix, "Must set prefix first.");

            if (!_prefixSent)
            {
                switch (_prefixSender.FillBuffer(ref buffer))
                {
                    case FillBufferResult.Completed:
                        // The prefix sender is reset right away, so ResetCore must load the prefix
                        // into it again.
                        _prefixSender.Reset();
                        _prefixSent = true;
                        break;
                    case FillBufferResult.MoreSpaceRequired:
                        return FillBufferResult.MoreSpaceRequired;
                    default:
                        throw new InvalidOperationException();
                }
            }

            // Reached in the same call once the prefix fits, so prefix and data can share one
            // buffer.
            return _dataSender.FillBuffer(ref buffer);
        }

        protected override void ResetCore()
        {
            _dataSender.Reset();
            _prefixSender.Reset();

            // After a reset the prefix sender holds no data, so the stored prefix is loaded again.
            if (_hasPrefix)
            {
                _prefixSender.SetData(_prefix);
            }
            _prefixSent = false;
        }

        /// <summary>
        /// Sets the value of prefix to put.
        /// Must be reset first.
        /// </summary>
        protected void SetPrefixValue(TPrefix prefix)
        {
            Verify.State.IsTrue(State == DataSenderState.NotStarted, "Must reset first.");
            _prefix = prefix;
            _hasPrefix = true;
            _prefixSender.SetData(prefix);
            UpdateSize();
        }

        private void UpdateSize() => SetSize(_prefixSender.Size + _dataSender.Size);
    }
}
