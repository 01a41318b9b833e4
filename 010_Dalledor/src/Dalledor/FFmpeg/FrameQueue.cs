/*
 * Buffers decoded frames between a producer and a consumer in a fixed ring of reusable slots, all
 * guarded by one monitor lock. Enqueue stores a frame reference into the slot at the write index,
 * and Dequeue moves it out of the slot at the read index, so frames travel by reference ownership
 * rather than by copying frame data. Writers wait while the ring is full unless they force the
 * oldest frames out, and readers wait while it is empty; each waiter rechecks disposal after every
 * pulse. Peek hands out an extra reference without removing anything, and resizing or disposing
 * the queue wakes every waiter.
 */
using System;
using System.Threading;
using FFmpeg;

namespace Dalledor.FFmpeg
{
    public class FrameQueue : IDisposable
    {
        /// <summary>
        /// Ring of slots, each created once and reused; a slot's frame is emptied when its content
        /// is dequeued, dropped or flushed.
        /// </summary>
        private FrameQueueEntry[] _entries;

        /// <summary>
        /// The read index points at the oldest queued slot and the write index at the next slot to
        /// fill. When the ring is full the two are equal, so Count, not the indices, tells full
        /// from empty.
        /// </summary>
        private int _rindex;
        private int _windex;
        
        /// <summary>
        /// Every slot is allocated up front, so enqueueing never allocates a slot; a non-positive
        /// capacity is rejected.
        /// </summary>
        public FrameQueue(int capacity)
        {
            Verify.Argument.IsPositive(capacity, nameof(capacity));

            _entries = new FrameQueueEntry[capacity];
            for (int i = 0; i < _entries.Length; ++i)
                _entries[i] = new FrameQueueEntry();
        }

        private object SyncRoot { get; } = new object();

        /// <summary>
        /// The finalizer calls Dispose(false), which releases nothing; the slots' frames are
        /// released only through Dispose().
        /// </summary>
        ~FrameQueue()
        {
            Dispose(false);
        }

        /// <summary>
        /// Gets the number of frames in the queue.
        /// </summary>
        public Int32 Count { get; private set; }
        /// <summary>
        /// Gets the allocated size of the queue in frames.
        /// </summary>
        public Int32 Capacity
        {
            get
            {
                return _entries.Length;
            }

            // Resizing keeps the oldest queued frames in order, up to the new capacity, and
            // disposes the newer ones that no longer fit. For example, shrinking from 4 to 2 with
            // 3 frames queued from slot 1 copies slots 1 and 2, disposes slot 3, and leaves Count
            // at 2 and the write index at 2 % 2 = 0.
            set
            {
                Verify.Argument.IsPositive(value, nameof(value));

                Monitor.Enter(SyncRoot);
                try
                {
                    Verify.State.IsNotDisposed(this, IsDisposed);

                    // The same size returns at once, without pulsing waiters.
                    if (_entries.Length == value)
                        return;

                    var entries = new FrameQueueEntry[value];
                    var rindex = _rindex;
                    var remaining = Count;
                    var count = 0;
                    // Walks the old ring from the read index with wraparound, so the new array
                    // starts with the oldest frame at index 0.
                    while (remaining > 0 && count < value)
                    {
                        entries[count++] = _entries[rindex];
                        rindex = (rindex + 1) % _entries.Length;
                        --remaining;
                    }

                    // The frames left over are the newest ones; they are disposed rather than
                    // moved.
                    while (remaining > 0)
                    {
                        _entries[rindex].Dispose();
                        rindex = (rindex + 1) % _entries.Length;
                        --remaining;
                    }

                    // The remaining slots get fresh entries so every slot of the new ring is
                    // usable.
                    for (int i = count; i < entries.Length; ++i)
                        entries[i] = new FrameQueueEntry();

                    _entries = entries;
                    _rindex = 0;
                    // The modulo wraps the write index to 0 when the new ring is exactly full,
                    // matching the read index of 0.
                    _windex = count % value;
                    Count = count;

                    // Growing can free room for blocked writers, so all waiters are woken to
                    // recheck.
                    Monitor.PulseAll(SyncRoot);
                }
                finally
                {
                    Monitor.Exit(SyncRoot);
                }
            }
        }

        /// <summary>
        /// Shared by both Enqueue overloads. Returns Aborted when the queue is disposed, or becomes
        /// disposed while waiting, and Success once the frame is stored.
        /// </summary>
        private unsafe FrameEnqueueResult EnqueueCore(AVFrame* frame, IPacketInfo packetInfo, FrameEnqueueFlags flags = FrameEnqueueFlags.None)
        {
            Monitor.Enter(SyncRoot);
            try
            {
                if (IsDisposed)
                    return FrameEnqueueResult.Aborted;

                // Force drops the oldest frames, releasing their references, until one slot is
                // free, so the writer never waits for a reader.
                if ((flags & FrameEnqueueFlags.Force) == FrameEnqueueFlags.Force)
                {
                    while (Count >= _entries.Length)
                    {
                        var entry = _entries[_rindex];
                        _rindex = (_rindex + 1) % _entries.Length;
                        --Count;
                        entry.Frame.Unreference();
                    }
                }
                else
                {
                    // Without Force the writer waits until a reader frees a slot; Wait releases
                    // the lock while sleeping, and the loop rechecks disposal and room after each
                    // pulse.
                    while (Count >= _entries.Length)
                    {
                        Monitor.Wait(SyncRoot);
                        if (IsDisposed)
                            return FrameEnqueueResult.Aborted;
                    }
                }

                // With MoveReference the caller's frame is handed over and left empty; otherwise
                // the slot takes an additional reference.
                _entries[_windex].SetData(frame, packetInfo, (flags & FrameEnqueueFlags.MoveReference) == FrameEnqueueFlags.MoveReference);
                _windex = (_windex + 1) % _entries.Length;
                ++Count;
                // Only the transition from empty can have a reader waiting, so every waiting
                // reader is woken then.
                if (Count == 1)
                    Monitor.PulseAll(SyncRoot);

                return FrameEnqueueResult.Success;
            }
            finally
            {
                Monitor.Exit(SyncRoot);
            }
        }

        /// <summary>
        /// Native-pointer overload; null packet info is rejected before the lock is taken.
        /// </summary>
        internal unsafe FrameEnqueueResult Enqueue(AVFrame* frame, IPacketInfo packetInfo, FrameEnqueueFlags flags = FrameEnqueueFlags.None)
        {
            Verify.Argument.IsNotNull(packetInfo, nameof(packetInfo));

            return EnqueueCore(frame, packetInfo, flags);
        }

        /// <summary>
        /// Wrapper overload; RequiredPointer supplies the native frame behind the wrapper.
        /// </summary>
        public unsafe FrameEnqueueResult Enqueue(Frame frame, IPacketInfo packetInfo, FrameEnqueueFlags flags = FrameEnqueueFlags.None)
        {
            Verify.Argument.IsNotNull(packetInfo, nameof(packetInfo));

            return EnqueueCore(frame.RequiredPointer(), packetInfo, flags);
        }

        /// <summary>
        /// The caller must hold the lock and have checked that Count is above zero. The slot's
        /// packet info is copied out before it is reset, and the frame reference is moved out, so
        /// the slot is left empty for reuse.
        /// </summary>
        private unsafe void DequeueTo(AVFrame* frame, PacketInfoContainer packetInfoContainer)
        {
            var entry = _entries[_rindex];
            _rindex = (_rindex + 1) % _entries.Length;
            --Count;

            // A null container means the caller does not want the packet info; the slot's info is
            // reset anyway.
            if (packetInfoContainer != null)
                entry.PacketInfo.CopyTo(packetInfoContainer);

            entry.PacketInfo.Reset();

            entry.Frame.MoveReferenceTo(frame);

            // Only the transition from full can have a writer waiting, so every waiting
            // writer is woken then.
            if (Count == _entries.Length - 1)
                Monitor.PulseAll(SyncRoot);
        }

        /// <summary>
        /// Returns Aborted if disposed and NoData if empty and not blocking; otherwise waits until
        /// a frame arrives or the queue is disposed.
        /// </summary>
        private unsafe DequeueStatus DequeueCore(AVFrame* frame, PacketInfoContainer packetInfoContainer, bool block)
        {
            Monitor.Enter(SyncRoot);
            try
            {
                if (IsDisposed)
                    return DequeueStatus.Aborted;

                if (Count == 0)
                {
                    if (!block)
                        return DequeueStatus.NoData;

                    // The loop keeps waiting through pulses that leave the queue empty, such as
                    // the one from Flush.
                    do
                    {
                        Monitor.Wait(SyncRoot);
                        if (IsDisposed)
                            return DequeueStatus.Aborted;
                    }
                    while (Count == 0);
                }

                DequeueTo(frame, packetInfoContainer);

                return DequeueStatus.Success;
            }
            finally
            {
                Monitor.Exit(SyncRoot);
            }
        }

        internal unsafe DequeueStatus Dequeue(AVFrame* frame, PacketInfoContainer packetInfoContainer, bool block = true)
        {
            return DequeueCore(frame, packetInfoContainer, block);
        }
        
        public unsafe DequeueStatus Dequeue(Frame frame, PacketInfoContainer packetInfoContainer, bool block = true)
        {
            return DequeueCore(frame.RequiredPointer(), packetInfoContainer, block);
        }

        /// <summary>
        /// Works like the plain dequeue but also reports the stream, serial and timestamp of the
        /// frame that will come out next, read under the same lock so no writer can change it in
        /// between.
        /// </summary>
        private unsafe DequeueStatus DequeueCore(AVFrame* frame, PacketInfoContainer packetInfoContainer, out NextFrameInfo next, bool block)
        {
            Monitor.Enter(SyncRoot);
            try
            {
                if (IsDisposed)
                {
                    next = NextFrameInfo.NotAvailable;
                    return DequeueStatus.Aborted;
                }

                if (Count == 0)
                {
                    if (!block)
                    {
                        next = NextFrameInfo.NotAvailable;
                        return DequeueStatus.NoData;
                    }
                    
                    do
                    {
                        Monitor.Wait(SyncRoot);
                        if (IsDisposed)
                        {
                            next = NextFrameInfo.NotAvailable;
                            return DequeueStatus.Aborted;
                        }
                    } 
                    while (Count == 0);
                }

                DequeueTo(frame, packetInfoContainer);

                // NotAvailable is reported when this dequeue emptied the queue.
                if (Count == 0)
                {
                    next = NextFrameInfo.NotAvailable;
                }
                else
                {
                    var nextEntry = _entries[_rindex];
                    // The best-effort timestamp falls back to the presentation timestamp when it
                    // is long.MinValue.
                    var nextTimestamp = nextEntry.Frame.BestEffortTimestamp;
                    if (nextTimestamp == long.MinValue)
                        nextTimestamp = nextEntry.Frame.PresentationTimestamp;
                    next = new NextFrameInfo(true, nextEntry.PacketInfo.Stream, nextEntry.PacketInfo.Serial, nextTimestamp);
                }

                return DequeueStatus.Success;
            }
            finally
            {
                Monitor.Exit(SyncRoot);
            }
        }
        
        internal unsafe DequeueStatus Dequeue(AVFrame* frame, PacketInfoContainer packetInfoContainer, out NextFrameInfo next, bool block = true)
        {
            return DequeueCore(frame, packetInfoContainer, out next, block);
        }

        public unsafe DequeueStatus Dequeue(Frame frame, PacketInfoContainer packetInfoContainer, out NextFrameInfo next, bool block = true)
        {
            return DequeueCore(frame.RequiredPointer(), packetInfoContainer, out next, block);
        }

        /// <summary>
        /// Leaves the head frame queued and gives the caller its own added reference, so both hold
        /// the frame afterwards; Count is unchanged and no one is pulsed.
        /// </summary>
        private unsafe DequeueStatus PeekCore(AVFrame* frame, PacketInfoContainer packetInfoContainer, bool block)
        {
            Monitor.Enter(SyncRoot);
            try
            {
                // Disposal is checked before the count, so a disposed queue reports Aborted even
                // when frames remain.
                while (true)
                {
                    if (IsDisposed)
                        return DequeueStatus.Aborted;

                    if (Count != 0)
                        break;
                    
                    if (!block)
                        return DequeueStatus.NoData;

                    Monitor.Wait(SyncRoot);
                    if (IsDisposed)
                        return DequeueStatus.Aborted;
                }

                var entry = _entries[_rindex];

                if (packetInfoContainer != null)
                    entry.PacketInfo.CopyTo(packetInfoContainer);

                entry.Frame.CopyReferenceTo(frame);

                return DequeueStatus.Success;
            }
            finally
            {
                Monitor.Exit(SyncRoot);
            }
        }

        internal unsafe DequeueStatus Peek(AVFrame* frame, PacketInfoContainer packetInfoContainer, bool block = true)
        {
            return PeekCore(frame, packetInfoContainer, block);
        }
        
        public unsafe DequeueStatus Peek(Frame frame, PacketInfoContainer packetInfoContainer, bool block = true)
        {
            return PeekCore(frame.RequiredPointer(), packetInfoContainer, block);
        }

        /// <summary>
        /// Drops every queued frame and its packet info but keeps the slots. The unlocked check is
        /// only a fast exit; the same test is repeated under the lock before anything changes.
        /// </summary>
        public void Flush()
        {
            if (IsDisposed || Count == 0)
                return;

            Monitor.Enter(SyncRoot);
            try
            {
                if (IsDisposed || Count == 0)
                    return;

                // Walks from the read index to the write index. A do-while is needed because a
                // full ring starts with equal indices; for capacity 3, full, read index 1, slots
                // 1, 2 and 0 are cleared and the read index ends back at 1.
                do
                {
                    var entry = _entries[_rindex];
                    entry.PacketInfo.Reset();
                    entry.Frame.Unreference();
                    _rindex = (_rindex + 1) % _entries.Length;
                }
                while (_rindex != _windex);

                Count = 0;
                // Wakes writers that were blocked on a full ring.
                Monitor.PulseAll(SyncRoot);
            }
            finally
            {
                Monitor.Exit(SyncRoot);
            }
        }

        /// <summary>
        /// Only the disposing path releases the slots' frames.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                for (int i = 0; i < _entries.Length; ++i)
                    _entries[i].Dispose();

                Count = 0;
            }
        }

        /// <inheritdoc/>
        public bool IsDisposed { get; private set; }

        /// <inheritdoc/>
        public void Dispose()
        {
            // An unlocked check, then a second under the lock, so only one caller disposes.
            // Waiters are pulsed before IsDisposed is set, but they cannot resume until the lock
            // is released, by which time they see IsDisposed and return Aborted.
            if (IsDisposed)
                return;

            Monitor.Enter(SyncRoot);
            try
            {
                if (IsDisposed)
                    return;

                Dispose(true);
                GC.SuppressFinalize(this);
                Monitor.PulseAll(SyncRoot);
                IsDisposed = true;
            }
            finally
            {
                Monitor.Exit(SyncRoot);
            }
        }

        /// <summary>
        /// One ring slot: a reusable frame wrapper plus the packet info that came with that frame.
        /// </summary>
        private sealed class FrameQueueEntry : IDisposable
        {
            public Frame Frame { get; } = new Frame();
            
            public PacketInfoContainer PacketInfo { get; } = new PacketInfoContainer();
            
            /// <summary>
            /// A null frame, or one whose format is -1, empties the slot's frame instead of taking
            /// a reference, yet the packet info is still stored and the slot still counts as
            /// queued.
            /// </summary>
            public unsafe void SetData(AVFrame* frame, IPacketInfo packetInfo, bool moveReference)
            {
                if (frame == null || frame->format == -1)
                {
                    Frame.Unreference();
                }
                else if (moveReference)
                {
                    Frame.MoveReferenceFrom(frame);
                }
                else
                {
                    Frame.CopyReferenceFrom(frame);
                }

                packetInfo.CopyTo(PacketInfo);
            }

            /// <summary>
            /// Only the frame is disposed; the packet info holds nothing to release.
            /// </summary>
            public void Dispose()
            {
                Frame.Dispose();
            }
        }
    }
}
