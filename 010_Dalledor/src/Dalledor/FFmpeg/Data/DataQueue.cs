/*
 * Fixed-size ring buffer of reusable entries guarded by one lock. Enqueue and EnqueueEndOfStream
 * write at _windex and Dequeue reads at _rindex, with Count telling a full buffer from an empty
 * one when the two indexes are equal. A producer waits while full unless it forces room by
 * dropping the oldest entries; a consumer waits while empty unless it asks not to block. Waiters
 * are woken by the pulse on the empty-to-one or full-to-one-free transition, by Flush, by a
 * capacity change, or by Dispose, which makes them return Aborted.
 */
namespace Dalledor.FFmpeg.Data {
    using System;
    using System.Threading;

    /// <summary>
    /// Represents thread-safe queue with fixed capacity used to store raw media packets.
    /// </summary>
    /// <typeparam name="T">Type of data.</typeparam>
    public sealed class DataQueue<T> : IDisposable {
        /// <summary>
        /// Lock and wait object for every change to the indexes, Count and entries.
        /// </summary>
        private object SyncRoot { get; } = new object();
        /// <summary>
        /// Slots are allocated once and reused; a dequeued or dropped entry is cleared in place
        /// rather than replaced.
        /// </summary>
        private DataQueueEntry[] _entries;
        /// <summary>
        /// Next slot to read; meaningful only when Count is above zero.
        /// </summary>
        private int _rindex;
        /// <summary>
        /// Next slot to write; equals _rindex both when empty and when full.
        /// </summary>
        private int _windex;


        /// <summary>
        /// Initializes a new instance of the <see cref="DataQueue{T}" /> class with value to limit the number of elements that the queue can contain.
        /// </summary>
        /// <param name="capacity">Value to limit the capacity.</param>
        public DataQueue(int capacity) {
            Verify.Argument.IsPositive(capacity, nameof(capacity));
            _entries = new DataQueueEntry[capacity];
            for (int i = 0; i < _entries.Length; i++) {
                _entries[i] = new DataQueueEntry();
            }
        }

        /// <summary>
        /// Releases the resources held by this object.
        /// </summary>
        ~DataQueue() => Dispose(false);


        public int Count { get; private set; }


        public int Capacity {
            get => _entries.Length;
            // Resizing keeps up to value of the oldest items, in order from index 0, clears the
            // entries that do not fit and fills the rest with new slots. Example: capacity 4
            // holding 3 items resized to 2 keeps the two oldest, clears the third, and leaves
            // _windex at 2 % 2 = 0 with Count 2, so the queue is full.
            set {
                Verify.Argument.IsPositive(value, nameof(value));
                lock (SyncRoot) {
                    Verify.State.IsNotDisposed(this, IsDisposed);
                    if (_entries.Length == value) {
                        return;
                    }
                    var entries = new DataQueueEntry[value];
                    int s, n, remaining;
                    for (s = _rindex, n = 0, remaining = Count; remaining > 0; s = (s + 1) % _entries.Length, n++, remaining--) {
                        if (n >= value) {
                            break;
                        }
                        entries[n] = _entries[s];
                    }
                    for (; remaining > 0; s = (s + 1) % _entries.Length, remaining--) {
                        _entries[s].Dispose();
                    }
                    for (int i = n; i < entries.Length; i++) {
                        entries[i] = new DataQueueEntry();
                    }
                    _entries = entries;
                    _rindex = 0;
                    _windex = n % value;
                    Count = n;
                    // Either side may now have room or items, so all waiters are woken to recheck.
                    Monitor.PulseAll(SyncRoot);
                }
            }
        }


        /// <summary>
        /// Enqueues the frame.
        /// </summary>
        /// <param name="packetInfo">The source packet info.</param>
        /// <param name="pts">Presentation timestamp.</param>
        /// <param name="data">Input data to be enqueued.</param>
        /// <param name="flags">Additional operation flags.</param>
        public FrameEnqueueResult Enqueue(IPacketInfo packetInfo, long pts, T data, FrameEnqueueFlags flags = FrameEnqueueFlags.None) {
            Verify.Argument.IsNotNull(packetInfo, nameof(packetInfo));
            lock (SyncRoot) {
                if (IsDisposed) {
                    return FrameEnqueueResult.Aborted;
                }
                bool force = (flags & FrameEnqueueFlags.Force) == FrameEnqueueFlags.Force;
                // Force drops the oldest items until one slot is free, so a forced enqueue never
                // reaches the wait below.
                if (force) {
                    while (Count >= _entries.Length) {

                        ref var entry = ref _entries[_rindex];
                        _rindex = (_rindex + 1) % _entries.Length;
                        Count--;
                        entry.Clear();
                    }
                }
                // Loops because a wake-up may still find the queue full; disposal during the wait
                // returns Aborted.
                while (Count >= _entries.Length) {
                    Monitor.Wait(SyncRoot);
                    if (IsDisposed) {
                        return FrameEnqueueResult.Aborted;
                    }
                }
                // The entry copies packetInfo into its own container, so the caller may reuse its
                // instance after this call.
                _entries[_windex].SetData(packetInfo, pts, data);

                _windex = (_windex + 1) % _entries.Length;
                Count++;
                // Only the transition from empty to one item can release a waiting consumer, so
                // every waiter is woken at that point.
                if (Count == 1) {
                    Monitor.PulseAll(SyncRoot);
                }
            }
            return FrameEnqueueResult.Success;
        }


        /// <summary>
        /// Same flow as Enqueue, but the slot is marked EndOfStream with timestamp long.MinValue
        /// and no data.
        /// </summary>
        public FrameEnqueueResult EnqueueEndOfStream(IPacketInfo packetInfo, FrameEnqueueFlags flags = FrameEnqueueFlags.None) {
            Verify.Argument.IsNotNull(packetInfo, nameof(packetInfo));
            lock (SyncRoot) {
                if (IsDisposed) {
                    return FrameEnqueueResult.Aborted;
                }
                bool force = (flags & FrameEnqueueFlags.Force) == FrameEnqueueFlags.Force;
                if (force) {
                    while (Count >= _entries.Length) {

                        ref var entry = ref _entries[_rindex];
                        _rindex = (_rindex + 1) % _entries.Length;
                        Count--;
                        entry.Clear();
                    }
                }
                while (Count >= _entries.Length) {
                    Monitor.Wait(SyncRoot);
                    if (IsDisposed) {
                        return FrameEnqueueResult.Aborted;
                    }
                }
                _entries[_windex].SetEndOfStream(packetInfo);

                _windex = (_windex + 1) % _entries.Length;
                Count++;
                // Wakes consumers waiting on an empty queue, as in Enqueue.
                if (Count == 1) {
                    Monitor.PulseAll(SyncRoot);
                }
            }
            return FrameEnqueueResult.Success;
        }


        /// <summary>
        /// Caller must hold the lock and ensure Count is above zero; the slot is cleared after
        /// copying out so the queue keeps no reference to the payload.
        /// </summary>
        private void DequeueTo(PacketInfoContainer packetInfoContainer, out DataInfo dataInfo, out T data) {
            ref var entry = ref _entries[_rindex];
            _rindex = (_rindex + 1) % _entries.Length;
            Count--;
            // A null container skips the packet-info copy.
            if (packetInfoContainer != null) {
                entry.PacketInfo.CopyTo(packetInfoContainer, true);
            }
            dataInfo = entry.Info;
            data = entry.Data;
            entry.Clear();

            // Only the full-to-one-free transition can release a blocked producer.
            if (Count == (_entries.Length - 1)) {
                Monitor.PulseAll(SyncRoot);
            }
        }


        /// <summary>
        /// Returns Aborted if disposed before or during the wait, NoData if empty and block is
        /// false, and otherwise Success with the oldest item.
        /// </summary>
        public DequeueStatus Dequeue(PacketInfoContainer packetInfoContainer, out DataInfo dataInfo, out T data, bool block = true) {
            lock (SyncRoot) {
                if (IsDisposed) {
                    dataInfo = default;
                    data = default;
                    return DequeueStatus.Aborted;
                }
                if (Count == 0) {
                    if (!block) {
                        dataInfo = default;
                        data = default;
                        return DequeueStatus.NoData;
                    }
                    do {
                        Monitor.Wait(SyncRoot);
                        if (IsDisposed) {
                            dataInfo = default;
                            data = default;
                            return DequeueStatus.Aborted;
                        }
                    } while (Count == 0);
                }
                DequeueTo(packetInfoContainer, out dataInfo, out data);
            }
            return DequeueStatus.Success;
        }


        public void Flush() {
            // The unlocked check avoids taking the lock for an empty or disposed queue; it is
            // repeated under the lock.
            if (IsDisposed || Count == 0) {
                return;
            }
            lock (SyncRoot) {
                if (IsDisposed || Count == 0) {
                    return;
                }

                // A do-while is needed because a full queue has _rindex equal to _windex: capacity
                // 3, full, both at 1, clears slots 1, 2 and 0 and stops back at 1, leaving the
                // indexes equal with Count 0.
                do {
                    _entries[_rindex].Clear();
                    _rindex = (_rindex + 1) % _entries.Length;
                } while (_rindex != _windex);
                Count = 0;

                // Wakes producers blocked on a full queue.
                Monitor.PulseAll(SyncRoot);
            }
        }


        /// <summary>
        /// Only the explicit Dispose path clears entries; the finalizer path does nothing.
        /// </summary>
        private void Dispose(bool disposing) {
            if (disposing) {
                for (int i = 0; i < _entries.Length; i++) {
                    _entries[i].Dispose();
                }
                Count = 0;
            }
        }


        public bool IsDisposed { get; private set; }


        public void Dispose() {
            if (IsDisposed) {
                return;
            }
            lock (SyncRoot) {
                if (IsDisposed) {
                    return;
                }
                Dispose(true);
                GC.SuppressFinalize(this);
                // Wakes every blocked Enqueue and Dequeue; once they regain the lock they see
                // IsDisposed and return Aborted.
                Monitor.PulseAll(SyncRoot);
                IsDisposed = true;
            }
        }


        /// <summary>
        /// One reusable slot; it owns its PacketInfoContainer, so stored packet info is independent
        /// of the producer's object.
        /// </summary>
        private sealed class DataQueueEntry : IDisposable {
            public PacketInfoContainer PacketInfo { get; } = new PacketInfoContainer();

            public T Data { get; private set; }

            public DataInfo Info { get; private set; }

            public void SetData(IPacketInfo packetInfo, long pts, T data) {
                packetInfo.CopyTo(PacketInfo, true);
                Info = new DataInfo(pts, DataType.Packet);
                Data = data;
            }

            public void SetEndOfStream(IPacketInfo packetInfo) {
                packetInfo.CopyTo(PacketInfo, true);
                Info = new DataInfo(long.MinValue, DataType.EndOfStream);
                Data = default;
            }

            /// <summary>
            /// Drops the payload reference and resets packet info so the slot holds nothing between
            /// uses.
            /// </summary>
            public void Clear() {
                Data = default;
                Info = default;
                PacketInfo.Reset();
            }

            public void Dispose() => Clear();
        }
    }
}
