/*
 * Keeps packet info for a bounded number of tags in insertion order, evicting the oldest tag once
 * the limit is reached and reusing its container for the new entry.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.FFmpeg
{
    internal sealed class PacketInfoCache
    {
        private readonly Dictionary<long, PacketInfoContainer> _packetInfo;
        private readonly Queue<long> _queue;

        private readonly int _maxCount;

        public PacketInfoCache(int maxCount)
        {
            Verify.Argument.IsPositive(maxCount, nameof(maxCount));

            _maxCount = maxCount;
            _packetInfo = new Dictionary<Int64, PacketInfoContainer>(maxCount);
            _queue = new Queue<Int64>(maxCount);
        }

        /// <summary>
        /// Eviction happens before insertion, so at most maxCount tags are held. The evicted
        /// container is reset and reused, otherwise a new one is made; the copy skips resetting
        /// because the target is already empty.
        /// </summary>
        public void Add(Int64 tag, PacketInfoContainer packetInfo)
        {
            PacketInfoContainer container = null;
            if (_queue.Count >= _maxCount)
            {
                var removedTag = _queue.Dequeue();
                if (_packetInfo.TryGetValue(removedTag, out container))
                {
                    _packetInfo.Remove(removedTag);
                    container.Reset();
                }
            }

            if (container == null)
                container = new PacketInfoContainer();

            packetInfo.CopyTo(container, false);

            _packetInfo[tag] = container;
            _queue.Enqueue(tag);
            _last = container;
        }

        /// <summary>
        /// Returns false and leaves the container untouched when the tag was never added or has
        /// been evicted.
        /// </summary>
        public Boolean Get(Int64 tag, PacketInfoContainer container)
        {
            if (!_packetInfo.TryGetValue(tag, out var packetInfo))
                return false;

            packetInfo.CopyTo(container);
            return true;
        }

        private PacketInfoContainer _last;
        /// <summary>
        /// The container stored by the latest Add, or null before any Add.
        /// </summary>
        public PacketInfoContainer Last => _last;
    }
}
