/*
 * Pools byte buffers for stream copies without keeping them alive. Pooled buffers are held through
 * weak references, so the GC may reclaim them, and spent references wait in _empty for Return to
 * reuse. Rent creates an 8192-byte array when no live buffer is found.
 */
using System;
using System.Collections.Concurrent;

namespace Dalledor.Imaging.Png;

internal static class CachedBuffers
{
    private const int BufferSize = 8192;

    private static readonly ConcurrentBag<WeakReference<byte[]>>
        _empty = new ConcurrentBag<WeakReference<byte[]>>();

    private static readonly ConcurrentBag<WeakReference<byte[]>>
        _buffers = new ConcurrentBag<WeakReference<byte[]>>();

    public static byte[] Rent()
    {
        while (_buffers.TryTake(out var reference))
        {
            if (reference.TryGetTarget(out var buffer))
            {
                // The reference is cleared and parked in _empty so the rented buffer is no longer
                // reachable from the pool.
                reference.SetTarget(null!);
                _empty.Add(reference);

                return buffer;
            }
            else
            {
                _empty.Add(reference);
            }
        }

        return new byte[BufferSize];
    }

    /// <summary>
    /// Any array is accepted, and its length is not checked.
    /// </summary>
    public static void Return(byte[] buffer)
    {
        if (!_empty.TryTake(out var reference))
        {
            reference = new WeakReference<byte[]>(buffer);
        }
        else
        {
            reference.SetTarget(buffer);
        }

        _buffers.Add(reference);
    }
}
