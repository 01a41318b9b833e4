/*
 * Pools 8192-byte arrays held only through weak references, so the garbage collector may still
 * reclaim pooled arrays. Reference objects whose target was taken or collected go to a second bag
 * and are reused by Return instead of allocating new ones.
 */
using System;
using System.Collections.Concurrent;

namespace Dalledor.Imaging.Jpeg.IO
{
    internal static class CachedBuffers
    {
        private const int BufferSize = 8192;

        private static readonly ConcurrentBag<WeakReference<byte[]>> _empty = new ConcurrentBag<WeakReference<byte[]>>();
        private static readonly ConcurrentBag<WeakReference<byte[]>> _buffers = new ConcurrentBag<WeakReference<byte[]>>();

        public static byte[] Rent()
        {
            // A collected target sends its reference to the empty bag and the loop moves on. A new
            // array is allocated only when no live pooled array remains.
            while (_buffers.TryTake(out var cached))
            {
                if (cached.TryGetTarget(out var result))
                {
                    cached.SetTarget(null);
                    _empty.Add(cached);
                    return result;
                }
                _empty.Add(cached);
            }
            return new byte[BufferSize];
        }

        public static void Return(byte[] buffer)
        {
            if (!_empty.TryTake(out var cached))
                cached = new WeakReference<byte[]>(buffer);
            else
                cached.SetTarget(buffer);
            _buffers.Add(cached);
        }
    }
}
