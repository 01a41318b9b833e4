/*
 * Buffers video frames between a producer calling Enqueue and a consumer calling Dequeue, holding
 * at most Capacity frames and dropping the oldest when a frame arrives on a full queue. Each frame
 * lives in a pooled CacheEntry: entries are popped from a stack, filled and queued, then handed
 * out on dequeue as a value source whose release puts the entry back into the pool. SyncRoot
 * guards the pool, the queue and the suspension flag, and is also the monitor that wakes blocked
 * consumers when a frame arrives, suspension changes or the queue is disposed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Video;

namespace Recar2.Core
{
    internal sealed class FrameQueue : IDisposable
    {
        /// <summary>
        /// Reusable entries, refilled by Clear, trimming, overflow and the release of a dequeued
        /// frame.
        /// </summary>
        private readonly Stack<CacheEntry> _cachedEntries;
        private readonly Queue<CacheEntry> _queue;
        private int _capacity;
        private bool _isSuspended;

        /// <summary>
        /// CacheEntry also takes this lock when an entry comes back from a consumer.
        /// </summary>
        [NotNull]
        private object SyncRoot { get; } = new object();

        public FrameQueue(int capacity)
        {
            Verify.Argument.IsNotNegative(capacity, nameof(capacity));
            _capacity = capacity;
            _cachedEntries = new Stack<CacheEntry>();
            _queue = new Queue<CacheEntry>();
        }

        public bool IsSuspended
        {
            get => _isSuspended;
            // Checked once without the lock to skip locking when nothing changes, then again under
            // it; the pulse wakes consumers blocked in Dequeue so they re-check the flag.
            set
            {
                if (_isSuspended != value)
                {
                    Monitor.Enter(SyncRoot);
                    try
                    {
                        if (_isSuspended != value)
                        {
                            _isSuspended = value;

                            if (!IsDisposed)
                            {
                                Monitor.PulseAll(SyncRoot);
                            }
                        }
                    }
                    finally
                    {
                        Monitor.Exit(SyncRoot);
                    }
                }
            }
        }

        public int Count
        {
            get
            {
                Monitor.Enter(SyncRoot);
                try
                {
                    return _queue.Count;
                }
                finally
                {
                    Monitor.Exit(SyncRoot);
                }
            }
        }

        /// <summary>
        /// Lowering the capacity drops the oldest queued frames at once: with 5 frames queued and a
        /// new value of 2, three entries are reset and pooled.
        /// </summary>
        public int Capacity
        {
            get => _capacity;
            set
            {
                Verify.Argument.IsNotNegative(value, nameof(value));
                Monitor.Enter(SyncRoot);
                try
                {
                    if (value != _capacity)
                    {
                        if (!IsDisposed)
                        {
                            while (_queue.Count > value)
                            {
                                ReturnEntry(_queue.Dequeue());
                            }
                        }

                        _capacity = value;
                    }
                }
                finally
                {
                    Monitor.Exit(SyncRoot);
                }
            }
        }

        /// <summary>
        /// Called with the lock held; reuses a pooled entry if there is one, otherwise creates one
        /// bound to this queue.
        /// </summary>
        private CacheEntry GetCacheEntry()
        {
            return _cachedEntries.Count == 0
                       ? new CacheEntry(this)
                       : _cachedEntries.Pop();
        }

        /// <summary>
        /// The frame data is reset in every case, but after disposal the entry is no longer kept.
        /// </summary>
        private void ReturnEntry(CacheEntry entry)
        {
            entry.CachedValue.Reset();

            if (!IsDisposed)
            {
                _cachedEntries.Push(entry);
            }
        }

        public FrameQueueEnqueueResult Enqueue(DateTimeOffset timestamp, IReadOnlyReference<ImageData> frameImageDataReference, IMetadataProvider frameMetadataProvider)
        {
            var result = FrameQueueEnqueueResult.Added;
            Monitor.Enter(SyncRoot);
            try
            {
                if (IsDisposed)
                {
                    return FrameQueueEnqueueResult.Aborted;
                }

                if (IsSuspended)
                {
                    return FrameQueueEnqueueResult.Suspended;
                }

                // Makes room by dropping the oldest frames, and the Count > 0 test lets a capacity
                // of 0 still hold one frame. With capacity 3 and 3 frames queued, one is dropped,
                // the new one added, and the result is AddedWithOverflow.
                while (_queue.Count > 0 && _queue.Count >= _capacity)
                {
                    ReturnEntry(_queue.Dequeue());
                    result = FrameQueueEnqueueResult.AddedWithOverflow;
                }

                var entry = GetCacheEntry();
                entry.CachedValue.Update(timestamp, frameImageDataReference, frameMetadataProvider);
                _queue.Enqueue(entry);

                // Consumers wait only on an empty queue, so a pulse is needed only when it goes
                // from empty to one frame.
                if (_queue.Count == 1)
                {
                    Monitor.PulseAll(SyncRoot);
                }
            }
            finally
            {
                Monitor.Exit(SyncRoot);
            }
            return result;
        }

        /// <summary>
        /// With block set, it waits while suspended or empty and returns only with a frame or
        /// Aborted; without it, it returns Suspended or NoData at once. Every condition is
        /// re-checked after each wake-up.
        /// </summary>
        public FrameQueueDequeueResult Dequeue(Reference<ProcessUnitFrameData> frameDataReference, bool block)
        {
            Verify.Argument.IsNotNull(frameDataReference, nameof(frameDataReference));
            Monitor.Enter(SyncRoot);
            try
            {
                while (true)
                {
                    if (IsDisposed)
                    {
                        return FrameQueueDequeueResult.Aborted;
                    }

                    if (IsSuspended)
                    {
                        if (block)
                        {
                            Monitor.Wait(SyncRoot);
                        }
                        else
                        {
                            return FrameQueueDequeueResult.Suspended;
                        }
                    }
                    else if (_queue.Count > 0)
                    {
                        // The entry stays out of the pool until the caller releases this reference
                        // and CacheEntry.Free returns it.
                        frameDataReference.ReferenceValue(_queue.Dequeue());
                        return FrameQueueDequeueResult.Success;
                    }
                    else
                    {
                        if (block)
                        {
                            // Ждём сигнала о добавлении кадров без жёсткого таймаута.
                            // Часто добавление элементов и извлечение сопровождается расходом разделяемого ресурса (например, блокировкой рочтения-записи аллокатора памяти).
                            // В случаях небольшой очереди и высоком темпе добавления-извлечения (например, при buffer_size=0) может получиться так, что одна нить, обрабатывающая очередь,
                            // не успеет получить разделяемый ресурс - в случае живого устройства камера будет "течь" сквозь временную приостановку обработки данных.
                            // В случае жесткого таймаута возникает трудновоспроизводимый дефект, который проявлялся в практической неработоспособности вывода при buffer_size=0 - нить, перед которой стоял вопрос,
                            // запустить или нет обработку кадров, не вставала в очередь ресурса вместе с конкурирующими нитями, а обламывалась по таймауту и кучковалась снова и снова, вплоть до успешного получения ресурса.
                            Monitor.Wait(SyncRoot);
                        }
                        else
                        {
                            return FrameQueueDequeueResult.NoData;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(SyncRoot);
            }
        }

        /// <summary>
        /// Resets and pools every waiting frame; entries already handed to consumers are not
        /// affected.
        /// </summary>
        public void Clear()
        {
            Monitor.Enter(SyncRoot);
            try
            {
                if (!IsDisposed)
                {
                    while (_queue.Count > 0)
                    {
                        ReturnEntry(_queue.Dequeue());
                    }
                }
            }
            finally
            {
                Monitor.Exit(SyncRoot);
            }
        }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Drops the pool, resets queued frames without pooling them and wakes every waiter, so
        /// blocked Dequeue calls and later Enqueue calls return Aborted. Entries still held by
        /// consumers are reset on release but not pooled.
        /// </summary>
        public void Dispose()
        {
            if (!IsDisposed)
            {
                Monitor.Enter(SyncRoot);
                try
                {
                    if (!IsDisposed)
                    {
                        _cachedEntries.Clear();
                        while (_queue.Count > 0)
                        {
                            _queue.Dequeue().CachedValue.Reset();
                        }

                        IsDisposed = true;
                        Monitor.PulseAll(SyncRoot);
                    }
                }
                finally
                {
                    Monitor.Exit(SyncRoot);
                }
            }
        }

        /// <summary>
        /// Pairs one reusable ProcessUnitFrameData with its owning queue; Allocate yields that same
        /// object each time, and Free sends the entry back to the owner.
        /// </summary>
        private sealed class CacheEntry : ThreadSafeValueSource<ProcessUnitFrameData>
        {
            public ProcessUnitFrameData CachedValue { get; } = new ProcessUnitFrameData();

            public CacheEntry(FrameQueue owner)
            {
                Owner = owner;
            }

            public FrameQueue Owner { get; }

            protected override ProcessUnitFrameData Allocate() => CachedValue;

            /// <summary>
            /// Takes the owner's lock because the release can happen on any thread while the
            /// producer uses the pool; Monitor is re-entrant, so this also works on a thread that
            /// already holds it.
            /// </summary>
            protected override void Free(ProcessUnitFrameData value)
            {
                Monitor.Enter(Owner.SyncRoot);
                try
                {
                    Owner.ReturnEntry(this);
                }
                finally
                {
                    Monitor.Exit(Owner.SyncRoot);
                }
            }
        }
    }
}
