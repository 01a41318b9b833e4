/*
 * Concatenates the output of a list of child senders. FillBufferCore drives the child at _index
 * until it completes, then moves to the next, across as many buffers as needed. Size is kept as
 * the sum of the children's sizes. It is recomputed whenever a child raises SizeChanged or the
 * list is replaced, unless updates are batched between BeginUpdateSize and EndUpdateSize.
 * ResetCore resets every child and rewinds to the first.
 */
using System;
using Ext = System.Collections.Generic;

namespace Dalledor.Protocols.Sender
{
    /// <summary>
    /// Represents a data sender, which feeds buffer with the data from sequence of data senders.
    /// </summary>
    public class SequentialDataSender : DataSenderBase
    {
        private Ext.IReadOnlyList<IDataSender> _senders;
        /// <summary>
        /// Nesting depth of BeginUpdateSize; while it is positive, size recomputation is deferred.
        /// </summary>
        private int _sizeUpdateCount;
        /// <summary>
        /// The child currently filling; it persists across FillBufferCore calls until Reset.
        /// </summary>
        private int _index;

        /// <summary>
        /// Initializes a new instance of the <see cref="SequentialDataSender"/> class.
        /// </summary>
        protected SequentialDataSender() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SequentialDataSender"/> class with the specified sequence of senders.
        /// </summary>
        public SequentialDataSender(Ext.IReadOnlyList<IDataSender> senders)
        {
            Verify.Argument.IsNotNull(senders, nameof(senders));
            Senders = senders;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SequentialDataSender"/> class with the specified array of senders.
        /// </summary>
        public SequentialDataSender(params IDataSender[] senders)
        {
            Verify.Argument.IsNotNull(senders, nameof(senders));
            Senders = senders;
        }

        /// <summary>
        /// Gets the current sequence of senders.
        /// </summary>
        public Ext.IReadOnlyList<IDataSender> Senders
        {
            get { return _senders; }
            protected set
            {
                // Assigning the same list again is ignored, so no handler is subscribed twice.
                if (ReferenceEquals(_senders, value)) { return; }
                if (_senders != null)
                {
                    // Remove subscription
                    for (int i = 0; i < _senders.Count; i++)
                    {
                        // Old children are unsubscribed so they no longer trigger recomputation of
                        // this sender's size.
                        _senders[i].SizeChanged -= OnChildDataSenderSizeChanged;
                    }
                }
                _senders = value;
                if (_senders != null)
                {
                    // Add subscription
                    for (int i = 0; i < _senders.Count; i++)
                    {
                        _senders[i].SizeChanged += OnChildDataSenderSizeChanged;
                    }
                }
                // Inside a batch, recomputation waits for the last EndUpdateSize.
                if (_sizeUpdateCount == 0)
                {
                    RecalculateSize();
                }
            }
        }

        private void OnChildDataSenderSizeChanged(object sender, EventArgs e)
        {
            if (_sizeUpdateCount == 0) { RecalculateSize(); }
        }

        private void RecalculateSize()
        {
            var size = 0;
            if (Senders != null)
            {
                for (int i = 0; i < Senders.Count; i++)
                {
                    size += Senders[i].Size;
                }
            }
            SetSize(size);
        }

        public void BeginUpdateSize() => _sizeUpdateCount++;

        /// <summary>
        /// Calls must pair up: an EndUpdateSize with no matching Begin throws. For example, two
        /// Begins then one End leave the count at 1 with no recompute, and the second End
        /// recomputes once.
        /// </summary>
        public void EndUpdateSize()
        {
            if (_sizeUpdateCount == 0)
            {
                throw new InvalidOperationException();
            }
            _sizeUpdateCount--;
            if (_sizeUpdateCount == 0) { RecalculateSize(); }
        }

        protected override FillBufferResult FillBufferCore(ref ArraySegment<byte> buffer)
        {
            // A null or empty list completes at once without writing anything.
            if (Senders == null || Senders.Count == 0)
            {
                return FillBufferResult.Completed;
            }
            // A zero-length buffer skips the loop and reports MoreSpaceRequired without touching
            // any child.
            while (buffer.Count > 0)
            {
                switch (Senders[_index].FillBuffer(ref buffer))
                {
                    case FillBufferResult.Completed:
                        _index++;
                        if (_index >= Senders.Count)
                        {
                            return FillBufferResult.Completed;
                        }
                        break;
                    case FillBufferResult.MoreSpaceRequired:
                        return FillBufferResult.MoreSpaceRequired;
                    default:
                        // Any result other than the two expected ones is treated as invalid.
                        throw new InvalidOperationException();
                }
            }
            return FillBufferResult.MoreSpaceRequired;
        }

        protected override void ResetCore()
        {
            if (Senders != null)
            {
                for (int i = 0; i < Senders.Count; i++)
                {
                    Senders[i].Reset();
                }
            }
            // Rewinds so the next fill starts again with the first child.
            _index = 0;
        }
    }
}
