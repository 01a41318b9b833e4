/*
 * Shared helpers for the native PNG bindings: a version string, a size constant, recovery of
 * managed objects from handle pointers, raw memory copies, and chunked copying of native memory
 * into a stream through a pooled buffer.
 */
using Dalledor.Imaging.Png.Native;
using System;
using System.Buffers;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace Dalledor.Imaging.Png;

using Math = System.Math;

internal static class Library
{
    public const string Version = "1.6.37";
    /// <summary>
    /// ASCII bytes with a trailing zero byte, so they can be passed where a C string is expected.
    /// </summary>
    internal static readonly byte[] VersionAsBytes = Encoding.ASCII
        .GetBytes(Version + '\0');

    /// <summary>
    /// The terms sum to 57 bytes.
    /// </summary>
    public const int MinimumPngImageSize = 8
        + 25
        + 12
        + 12;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static unsafe T GetInstance<T>(void* ptr)
        where T : class
    {
        // A weak handle's Target becomes null once its object is collected, and the cast then
        // yields null.
        return (T)GCHandle.FromIntPtr((IntPtr)ptr).Target;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static unsafe void CopyMemory(void* source, byte* destination, long length)
    {
        // The destination size is given as length, so the caller must make sure the destination
        // holds that many bytes.
        Buffer.MemoryCopy(source, destination, length, length);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void Write(Stream stream, IntPtr ptr, int length)
    {
        var buffer = CachedBuffers.Rent();

        try
        {
            while (length > 0)
            {
                // Copies in buffer-sized chunks. For example, 20000 bytes with an 8192-byte buffer
                // go out as 8192, 8192 and 3616; a length of 0 or less writes nothing.
                var write = Math.Min(buffer.Length, length);

                Marshal.Copy(ptr, buffer, 0, write);
                stream.Write(buffer, 0, write);
                length -= write;
                ptr += write;
            }
        }
        finally
        {
            // Returned in finally so the buffer goes back to the pool even when the stream throws.
            CachedBuffers.Return(buffer);
        }
    }
}
