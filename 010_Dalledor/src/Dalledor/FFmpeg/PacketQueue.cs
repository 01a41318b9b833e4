/*
 * Holds demuxed packets, flush markers and end-of-stream markers for a consumer in a singly linked
 * FIFO guarded by one monitor lock. Entries come from and return to a private stack, so steady
 * operation reuses them; each keeps its packet and the packet info stamped when it was enqueued.
 * Serial rises with every flush marker, letting consumers tell data queued before a flush from
 * data after it. Duration, Size and a key-frame count follow the queued packets, and in
 * single-key-frame mode a new key frame on a realtime stream discards everything queued before it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using FFmpeg;

namespace Dalledor.FFmpeg
{
    public sealed class PacketQueue : IPacketReceiver, ISerialProvider, IDisposable
    {
        /// <summary>
        /// Pool of freed entries; their packet wrappers are kept for reuse until the queue is
        /// disposed.
        /// </summary>
        private readonly Stack<PacketQueueEntry> _entriesCache = new Stack<PacketQueueEntry>();

        public PacketQueue(PacketQueueFlags flags = PacketQueueFlags.None)
        {
            Flags = flags;
        }
        
        private PacketQueueEntry _firstEntry;
        private PacketQueueEntry _lastEntry;

        /// <summary>
        /// Number of queued packets flagged as key frames; drives the single-key-frame check.
        /// </summary>
        private int _keyFramesCount;

        private object SyncRoot { get; } = new object();
        
        public PacketQueueFlags Flags { get; }

        /// <inheritdoc/>
        public long Duration { get; private set; }

        /// <inheritdoc/>
        public int Size { get; private set; }
        
        /// <inheritdoc/>
        public int Count { get; private set; }
        
        /// <inheritdoc/>
        public int Serial { get; private set; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool HasFlag(PacketQueueFlags flag)
        {
            return (Flags & flag) == flag;
        }

        /// <summary>
        /// The queue stores an added reference to the packet; the caller keeps its own.
        /// </summary>
        public unsafe bool TryEnqueuePacket(IInputMediaStream stream, Packet packet, DateTimeOffset timestamp)
        {
            Verify.Argument.IsNotNull(stream, nameof(stream));

            return TryEnqueueCore(stream, packet.RequiredPointer(), PacketQueueEntryType.Packet, timestamp);
        }

        /// <summary>
        /// A flush marker raises Serial when enqueued and makes Dequeue return Flush.
        /// </summary>
        public unsafe bool TryEnqueueFlushPacket(IInputMediaStream stream, DateTimeOffset timestamp)
        {
            Verify.Argument.IsNotNull(stream, nameof(stream));

            return TryEnqueueCore(stream, null, PacketQueueEntryType.Flush, timestamp);
        }

        /// <summary>
        /// An end-of-stream marker makes Dequeue return ReachedEOF.
        /// </summary>
        public unsafe bool TryEnqueueNullPacket(IInputMediaStream stream, DateTimeOffset timestamp)
        {
            Verify.Argument.IsNotNull(stream, nameof(stream));

            return TryEnqueueCore(stream, null, PacketQueueEntryType.EndOfStream, timestamp);
        }

        /// <summary>
        /// Returns false only when the queue is disposed.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private unsafe bool TryEnqueueCore(IInputMediaStream stream, AVPacket* packet, PacketQueueEntryType entryType, DateTimeOffset timestamp)
        {
            Monitor.Enter(SyncRoot);
            bool result;
            try
            {
                result = EnqueueCore(stream, packet, entryType, timestamp);
                // Readers only wait while the queue is empty; every added entry pulses so each
                // one can wake a waiting reader.
                if (result)
                    Monitor.Pulse(SyncRoot);
            }
            finally
            {
                Monitor.Exit(SyncRoot);
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private PacketQueueEntry AllocateEntry()
        {
            return _entriesCache.Count == 0 ? (new PacketQueueEntry()) : _entriesCache.Pop();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void FreeEntry(PacketQueueEntry entry)
        {
            entry.Next = null;
            entry.PacketInfo.Reset();

            _entriesCache.Push(entry);
        }

        /// <summary>
        /// The add and remove helpers run in pairs for every packet entry, so Duration, Size and
        /// the key-frame count return to zero as packets leave.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private unsafe void AfterPacketAdded(AVPacket* packet)
        {
            Duration += packet->duration;
            Size += packet->size;

            if ((packet->flags & ffmpeg.AV_PKT_FLAG_KEY) == ffmpeg.AV_PKT_FLAG_KEY)
                ++_keyFramesCount;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private unsafe void BeforePacketRemoved(AVPacket* packet)
        {
            Duration -= packet->duration;
            Size -= packet->size;

            if ((packet->flags & ffmpeg.AV_PKT_FLAG_KEY) == ffmpeg.AV_PKT_FLAG_KEY)
                --_keyFramesCount;
        }

        /// <summary>
        /// True only for a key-frame packet on a realtime stream, with the mode flag set, while
        /// another key frame is still queued. With K1 P P queued, K2 triggers a flush; with only P
        /// P queued it does not.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private unsafe bool ShouldFlushBeforeAdding(IInputMediaStream stream, AVPacket* packet, PacketQueueEntryType entryType)
        {
            return entryType == PacketQueueEntryType.Packet 
                && (packet->flags & ffmpeg.AV_PKT_FLAG_KEY) == ffmpeg.AV_PKT_FLAG_KEY
                && _keyFramesCount > 0
                && HasFlag(PacketQueueFlags.SingleKeyFrameForRealtimeStream)
                && stream.IsRealtime;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void AddLast(PacketQueueEntry entry)
        {
            if (_lastEntry == null)
            {
                _firstEntry = entry;
            }
            else
            {
                _lastEntry.Next = entry;
            }
            _lastEntry = entry;
            ++Count;
        }

        /// <summary>
        /// Stamps the current Serial, so an entry added after a flush marker carries the raised
        /// serial.
        /// </summary>
        private void FillDefaultPacketInfo(IInputMediaStream stream, PacketInfoContainer packetInfoContainer, DateTimeOffset receivedTimestamp)
        {
            packetInfoContainer.Stream = stream;
            packetInfoContainer.Serial = Serial;
            packetInfoContainer.SetValue(PacketInfoKeys.ReceivedTimestamp, receivedTimestamp);
        }

        private unsafe void FillDefaultPacketInfo(IInputMediaStream stream, AVPacket* packet, PacketInfoContainer packetInfoContainer, DateTimeOffset receivedTimestamp)
        {
            FillDefaultPacketInfo(stream, packetInfoContainer, receivedTimestamp);
        }

        /// <summary>
        /// Returns false when disposed; otherwise appends one entry, preceded by a flush marker
        /// when the single-key-frame rule fires.
        /// </summary>
        private unsafe bool EnqueueCore(IInputMediaStream stream, AVPacket* packet, PacketQueueEntryType entryType, DateTimeOffset receivedTimestamp)
        {
            if (IsDisposed)
                return false;

            if (ShouldFlushBeforeAdding(stream, packet, entryType))
            {
                // Queued entries go back to the pool and the counters are zeroed.
                FlushCore(preserveEntries: true);

                // The recursion cannot repeat because ShouldFlushBeforeAdding is false for flush
                // markers. The marker raises Serial before the key frame is stamped, so the key
                // frame carries the new serial.
                if (!EnqueueCore(stream, null, PacketQueueEntryType.Flush, receivedTimestamp))
                    return false;
            }

            var entry = AllocateEntry();
            try
            {
                switch (entryType)
                {
                    case PacketQueueEntryType.Packet:
                        entry.Packet.CopyReferenceFrom(packet);
                        FillDefaultPacketInfo(stream, packet, entry.PacketInfo, receivedTimestamp);
                        AfterPacketAdded(packet);
                        break;
                    case PacketQueueEntryType.Flush:
                        // Serial is raised before stamping, so the marker itself carries the new
                        // serial.
                        ++Serial;
                        FillDefaultPacketInfo(stream, entry.PacketInfo, receivedTimestamp);
                        break;
                    default:
                        FillDefaultPacketInfo(stream, entry.PacketInfo, receivedTimestamp);
                        break;
                }

                entry.Type = entryType;
                entry.Next = null;

                AddLast(entry);
            }
            catch
            {
                // A failed entry is disposed instead of pooled, and the exception goes on to the
                // caller.
                entry.Dispose();
                throw;
            }

            return true;
        }

        /// <summary>
        /// Loops until an entry is taken, the queue is disposed (Aborted), or it is empty and not
        /// blocking (NoData); a taken entry's type picks the result.
        /// </summary>
        private unsafe DequeueStatus DequeueCore(AVPacket* packet, PacketInfoContainer packetInfoContainer, bool block)
        {
            Monitor.Enter(SyncRoot);
            try
            {
                while (true)
                {
                    if (IsDisposed)
                        return DequeueStatus.Aborted;

                    var entry = _firstEntry;

                    if (entry != null)
                    {
                        _firstEntry = entry.Next;
                        if (_firstEntry == null)
                            _lastEntry = null;

                        --Count;

                        DequeueStatus result;
                        switch (entry.Type)
                        {
                            case PacketQueueEntryType.Packet:
                                // The counters are adjusted while the packet is still in the
                                // entry, before its reference moves to the caller.
                                BeforePacketRemoved(entry.Packet.Pointer);
                                entry.Packet.MoveReferenceTo(packet);
                                result = DequeueStatus.Success;
                                break;
                            case PacketQueueEntryType.Flush:
                                result = DequeueStatus.Flush;
                                break;
                            case PacketQueueEntryType.EndOfStream:
                                result = DequeueStatus.ReachedEOF;
                                break;
                            default:
                                throw new Exception();
                        }

                        // The info is copied out before FreeEntry resets it.
                        if (packetInfoContainer != null)
                            entry.PacketInfo.CopyTo(packetInfoContainer);
                        
                        FreeEntry(entry);

                        return result;
                    }
                    else if (!block)
                    {
                        return DequeueStatus.NoData;
                    }

                    // Wait releases the lock; the loop rechecks disposal and the head after every
                    // wake.
                    Monitor.Wait(SyncRoot);
                }
            }
            finally
            {
                Monitor.Exit(SyncRoot);
            }
        }

        /// <summary>
        /// Empties the list and zeroes every counter; Serial is left alone and no waiter is pulsed.
        /// With preserveEntries the entries return to the pool, otherwise they are disposed.
        /// </summary>
        private void FlushCore(bool preserveEntries)
        {
            for (var entry = _firstEntry; entry != null; )
            {
                var next = entry.Next;
                entry.Packet.Unreference();
                if (preserveEntries)
                    FreeEntry(entry);
                else
                    entry.Dispose();
                entry = next;
            }

            Count = 0;
            Duration = 0;
            _keyFramesCount = 0;
            _lastEntry = null;
            _firstEntry = null;
            Size = 0;
        }

        public unsafe DequeueStatus Dequeue(Packet packet, PacketInfoContainer packetInfoContainer, bool block = true)
        {
            return DequeueCore(packet.RequiredPointer(), packetInfoContainer, block);
        }

        /// <summary>
        /// Discards queued packets and markers, end-of-stream markers included, without adding a
        /// flush marker or changing Serial.
        /// </summary>
        public void Flush()
        {
            Monitor.Enter(SyncRoot);
            try
            {
                FlushCore(preserveEntries: true);
            }
            finally
            {
                Monitor.Exit(SyncRoot);
            }
        }

        /// <inheritdoc/>
        public bool IsDisposed { get; private set; }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Checked twice so only the first caller disposes. Queued and pooled entries are all
            // disposed, then IsDisposed is set before pulsing, so woken readers return Aborted.
            if (IsDisposed)
                return;

            Monitor.Enter(SyncRoot);
            try
            {
                if (IsDisposed)
                    return;

                FlushCore(preserveEntries: false);
                while (_entriesCache.Count != 0)
                    _entriesCache.Pop().Dispose();

                IsDisposed = true;
                Monitor.PulseAll(SyncRoot);
            }
            finally
            {
                Monitor.Exit(SyncRoot);
            }
        }

        /// <summary>
        /// List node: entry type, link to the next node, a reusable packet wrapper and its packet
        /// info.
        /// </summary>
        private sealed class PacketQueueEntry : IDisposable
        {
            public PacketQueueEntryType Type { get; set; }
            
            public PacketQueueEntry Next { get; set; }
            
            public Packet Packet { get; } = new Packet();
            
            public PacketInfoContainer PacketInfo { get; } = new PacketInfoContainer();
            
            /// <summary>
            /// Only the packet is disposed; the packet info holds nothing to release.
            /// </summary>
            public void Dispose()
            {
                Packet.Dispose();
            }
        }
    }
}
