/*
 * Implements the native read, write and seek callbacks over a fixed block of unmanaged memory
 * given as a pointer and a length. _position is the one cursor all three callbacks share. Reads
 * and writes copy at most the bytes between it and _length and then advance it, and seeks set it
 * after clamping it into 0.._length. The block is never resized, and this class never frees it.
 */
using System;
using System.Runtime.CompilerServices;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// <see cref="IOContextCallbacks"/> that works with native memory.
    /// </summary>
    public sealed class MemoryIOContextCallbacks : IOContextCallbacks
    {
        private readonly IntPtr _memory;
        private readonly long _length;

        private long _position;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="length"/> is negative.</exception>
        public unsafe MemoryIOContextCallbacks(IntPtr memory, long length)
        {
            // A length of zero is allowed: every read then returns AVERROR_EOF and every write
            // returns 0.
            Verify.Argument.IsNotNegative(length, nameof(length));

            _memory = memory;
            _length = length;
            _position = 0;
            SetupCallbacks();
        }

        private unsafe void SetupCallbacks()
        {
            read_packet_callback = ReadPacket;
            write_packet_callback = WritePacket;
            seek_callback = Seek;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static unsafe int ReadCore(MemoryIOContextCallbacks callbacks, byte* buf, int buf_size)
        {
            if (buf_size == 0)
                return 0;

            // A request past the end is cut down. With _length 100, _position 90 and buf_size 32,
            // 10 bytes are copied and 10 is returned; at the end, AVERROR_EOF is returned instead
            // of 0.
            var read = buf_size;
            var available = callbacks._length - callbacks._position;
            if (read > available)
                read = (int)available;

            if (read <= 0)
                return AVERROR_EOF;

            // The destination capacity passed is buf_size, and only read bytes are copied, which
            // never exceeds it.
            Buffer.MemoryCopy(
                (byte*)callbacks._memory + callbacks._position,
                buf,
                buf_size,
                read
            );

            callbacks._position += read;
            return read;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static unsafe int WriteCore(MemoryIOContextCallbacks callbacks, byte* buf, int buf_size)
        {
            if (buf_size == 0)
                return 0;

            var write = buf_size;
            var available = callbacks._length - callbacks._position;
            // Writes that would pass _length are truncated and report the shorter count, so once
            // the block is full native code sees 0 bytes written.
            if (write > available)
                write = (int)available;

            if (write > 0)
            {
                Buffer.MemoryCopy(
                    buf,
                    (byte*)callbacks._memory + callbacks._position,
                    available,
                    write
                );
                callbacks._position += write;
            }

            return write;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private long ClampPosition(long position)
        {
            // Negative targets snap to 0 and targets past the end snap to _length. For example,
            // SEEK_END with offset 10 on a 100-byte block lands on 100.
            if (position <= 0)
                return 0;

            if (position >= _length)
                return _length;

            return position;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private long SeekTo(long position)
        {
            position = ClampPosition(position);
            _position = position;
            return position;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static long SeekCore(MemoryIOContextCallbacks callbacks, long offset, int whence)
        {
            // SEEK_FORCE is masked off so a forced seek is treated as a plain one, and unknown
            // modes return -1. Results are absolute positions because the block starts at 0.
            switch (whence & ~SEEK_FORCE)
            {
                case SEEK_SET:
                    return callbacks.SeekTo(offset);
                case SEEK_CUR:
                    return callbacks.SeekTo(offset + callbacks._position);
                case SEEK_END:
                    return callbacks.SeekTo(offset + callbacks._length);
                case SEEK_LEN:
                    // For SEEK_LEN this returns the total length.
                    return callbacks._length;
                default:
                    return -1;
            }
        }

        private unsafe int ReadPacket(void* opaque, byte* buf, int buf_size) =>
            ReadCore(this, buf, buf_size);

        private unsafe int WritePacket(void* opaque, byte* buf, int buf_size) =>
            WriteCore(this, buf, buf_size);

        private unsafe long Seek(void* opaque, long offset, int whence) =>
            SeekCore(this, offset, whence);
    }
}
