/*
 * Bounded blocking ring buffer of subtitles and their packet info, shared by producer and consumer
 * threads. Every slot is allocated once in the constructor and reused. Enqueue moves subtitle data
 * into the slot at the write index, and Dequeue moves it out of the slot at the read index, so no
 * subtitle is allocated per item. One lock guards all state: producers wait while the buffer is
 * full, consumers wait while it is empty, and Flush and Dispose pulse every waiter. After disposal
 * the slot array is null, and every wait loop reads that as Aborted.
 */
using System;
using System.Threading;
using FFmpeg;

namespace Dalledor.FFmpeg;

public sealed unsafe class SubtitleQueue : IDisposable
{
    private readonly object _syncRoot = new();

    /// <summary>
    /// Null after disposal, and each method checks it under the lock to detect an abort.
    /// </summary>
    private SubtitleQueueEntry[] _entries;
    /// <summary>
    /// The count tells full from empty, because the read and write indices are equal in both cases.
    /// </summary>
    private int _count;
    /// <summary>
    /// _rindex is the next slot to read and _windex the next to fill. Both wrap modulo the
    /// capacity, so with capacity 3, index 2 advances to 0.
    /// </summary>
    private int _rindex;
    private int _windex;

    public SubtitleQueue(int capacity)
    {
        Verify.Argument.IsPositive(capacity, nameof(capacity));

        _entries = new SubtitleQueueEntry[capacity];
        for (var i = 0; i < _entries.Length; i++)
            _entries[i] = new SubtitleQueueEntry();
    }

    private void FreeResources()
    {
        if (_entries is not null)
        {
            foreach (var entry in _entries)
                entry.Dispose();
            _entries = null;
        }
    }

    public void Flush()
    {
        // This unlocked check is only a fast path. It is repeated under the lock because another
        // thread may change the state in between.
        if (IsDisposed || _count == 0)
            return;
        
        lock (_syncRoot)
        {
            if (IsDisposed || _count == 0)
                return;

            // A do-while is needed because a full queue has equal indices, and a plain while would
            // free nothing. With capacity 2 and both indices at 1, it unreferences slot 1, then
            // slot 0, and stops back at 1.
            do
            {
                _entries[_rindex].Subtitle.Unreference();
                _rindex = (_rindex + 1) % _entries.Length;
            }
            while (_rindex != _windex);

            _count = 0;

            // Wakes producers blocked on a full queue.
            Monitor.PulseAll(_syncRoot);
        }
    }

    /// <summary>
    /// Takes the data from a native subtitle and then calls UpdateRects on the slot's subtitle.
    /// Unlike the public overload, it validates neither argument.
    /// </summary>
    internal FrameEnqueueResult Enqueue(AVSubtitle* subtitle, PacketInfoContainer packetInfoContainer)
    {
        lock (_syncRoot)
        {
            while (true)
            {
                if (_entries is null)
                    return FrameEnqueueResult.Aborted;
                if (_count < _entries.Length)
                    break;

                // Wait releases the lock until a pulse arrives, and the loop then rechecks both
                // abort and free space.
                Monitor.Wait(_syncRoot);
            }

            var entry = _entries[_windex];
            entry.Subtitle.MoveDataFrom(subtitle);
            entry.Subtitle.UpdateRects();
            packetInfoContainer.CopyTo(entry.PacketInfo, resetTarget: true);

            _windex = (_windex + 1) % _entries.Length;
            _count++;

            // Only the empty-to-one transition can have a consumer waiting, so every waiting
            // consumer is woken then.
            if (_count == 1)
                Monitor.PulseAll(_syncRoot);

            return FrameEnqueueResult.Success;
        }
    }

    /// <summary>
    /// Validates its arguments, then moves the data out of the caller's live Subtitle into the
    /// slot.
    /// </summary>
    public FrameEnqueueResult Enqueue(Subtitle subtitle, PacketInfoContainer packetInfoContainer)
    {
        Verify.Argument.IsNotNull(subtitle, nameof(subtitle));
        Verify.Argument.IsFalse(subtitle.IsDisposed, nameof(subtitle), "Specified subtitle is disposed.");
        Verify.Argument.IsNotNull(packetInfoContainer, nameof(packetInfoContainer));

        lock (_syncRoot)
        {
            while (true)
            {
                if (_entries is null)
                    return FrameEnqueueResult.Aborted;
                if (_count < _entries.Length)
                    break;

                Monitor.Wait(_syncRoot);
            }

            var entry = _entries[_windex];
            subtitle.MoveDataTo(entry.Subtitle);
            packetInfoContainer.CopyTo(entry.PacketInfo, resetTarget: true);

            _windex = (_windex + 1) % _entries.Length;
            _count++;

            if (_count == 1)
                Monitor.PulseAll(_syncRoot);

            return FrameEnqueueResult.Success;
        }
    }

    /// <summary>
    /// Blocks while the queue is empty unless block is false, which returns NoData at once.
    /// packetInfoContainer may be null, which drops the packet info.
    /// </summary>
    internal DequeueStatus Dequeue(AVSubtitle* subtitle, PacketInfoContainer packetInfoContainer, bool block = true)
    {
        while (true)
        {
            lock (_syncRoot)
            {
                if (_entries is null)
                    return DequeueStatus.Aborted;

                if (_count == 0)
                {
                    if (!block)
                        return DequeueStatus.NoData;

                    Monitor.Wait(_syncRoot);

                    if (_entries is null)
                        return DequeueStatus.Aborted;

                    // A wake can leave the queue still empty, for example after a Flush pulse. In
                    // that case continue leaves the lock and the loop checks again.
                    if (_count == 0)
                        continue;
                }

                var entry = _entries[_rindex];
                _rindex = (_rindex + 1) % _entries.Length;
                _count--;

                entry.Subtitle.MoveDataTo(subtitle);
                if (packetInfoContainer is not null)
                    entry.PacketInfo.CopyTo(packetInfoContainer, resetTarget: true);

                // The slot's packet info is reset whether or not it was copied out.
                entry.PacketInfo.Reset();

                // Only the full-to-one-free transition can have a producer waiting, so only that
                // case wakes every waiting producer.
                if (_count == _entries.Length - 1)
                    Monitor.PulseAll(_syncRoot);

                return DequeueStatus.Success;
            }
        }
    }

    /// <summary>
    /// Works the same as the native overload, but moves the data into a managed Subtitle that must
    /// not be disposed.
    /// </summary>
    public DequeueStatus Dequeue(Subtitle subtitle, PacketInfoContainer packetInfoContainer, bool block = true)
    {
        Verify.Argument.IsNotNull(subtitle, nameof(subtitle));
        Verify.Argument.IsFalse(subtitle.IsDisposed, nameof(subtitle), "Specified subtitle is disposed.");

        while (true)
        {
            lock (_syncRoot)
            {
                if (_entries is null)
                    return DequeueStatus.Aborted;

                if (_count == 0)
                {
                    if (!block)
                        return DequeueStatus.NoData;

                    Monitor.Wait(_syncRoot);

                    if (_entries is null)
                        return DequeueStatus.Aborted;

                    if (_count == 0)
                        continue;
                }

                var entry = _entries[_rindex];
                _rindex = (_rindex + 1) % _entries.Length;
                _count--;

                entry.Subtitle.MoveDataTo(subtitle);
                if (packetInfoContainer is not null)
                    entry.PacketInfo.CopyTo(packetInfoContainer, resetTarget: true);

                entry.PacketInfo.Reset();

                if (_count == _entries.Length - 1)
                    Monitor.PulseAll(_syncRoot);

                return DequeueStatus.Success;
            }
        }
    }

    public bool IsDisposed { get; private set; }

    public void Dispose()
    {
        // Same double check as in Flush: a fast path outside the lock, then a recheck inside it.
        if (IsDisposed)
            return;

        lock (_syncRoot)
        {
            if (IsDisposed)
                return;

            FreeResources();

            _count = 0;

            IsDisposed = true;

            // Wakes every blocked producer and consumer so that each one sees the null array and
            // returns Aborted.
            Monitor.PulseAll(_syncRoot);
        }
    }

    /// <summary>
    /// A reusable slot that pairs a subtitle with its packet info. Disposing it frees only the
    /// subtitle.
    /// </summary>
    private sealed class SubtitleQueueEntry : IDisposable
    {
        public PacketInfoContainer PacketInfo { get; } = new();
        public Subtitle Subtitle { get; } = new();

        public void Dispose()
        {
            Subtitle.Dispose();
        }
    }
}
