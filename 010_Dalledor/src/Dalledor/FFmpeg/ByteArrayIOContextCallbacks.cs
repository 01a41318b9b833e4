/*
 * Implements the native read, write and seek callbacks over a window of a managed byte array,
 * running from _offset up to _end_offset. _position is the cursor that all three callbacks share:
 * reads and writes advance it, and seeks set it. Reads and writes copy at most the bytes left
 * before _end_offset. Seeks are clamped into the window and reported relative to its start, so
 * callers see offsets from zero to the segment length.
 */
using System;
using System.Runtime.CompilerServices;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// <see cref="IOContextCallbacks"/> that works with <see cref="byte"/> array.
    /// </summary>
    public sealed partial class ByteArrayIOContextCallbacks
    {
        /// <summary>
        /// Copies up to buf_size bytes from the cursor into buf and advances the cursor. With 10
        /// bytes left and buf_size 32, read becomes 10. Once nothing is left the result is
        /// AVERROR_EOF rather than 0, and a zero-size request returns 0 without moving the cursor.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static unsafe int ReadCore(ByteArrayIOContextCallbacks callbacks, byte* buf, int buf_size)
        {
            if (buf_size == 0)
                return 0;

            var read = buf_size;
            var available = callbacks._end_offset - callbacks._position;
            if (read > available)
                read = (int)available;

            if (read <= 0)
                return AVERROR_EOF;

            // Pins the array so the raw pointer stays valid even if the garbage collector would
            // otherwise move it.
            fixed (byte* ptr = callbacks._array)
            {
                Buffer.MemoryCopy(
                    ptr + callbacks._position,
                    buf,
                    buf_size,
                    read
                );
            }

            callbacks._position += read;
            return read;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static unsafe int WriteCore(ByteArrayIOContextCallbacks callbacks, byte* buf, int buf_size)
        {
            if (buf_size == 0)
                return 0;

            var write = buf_size;
            var available = callbacks._end_offset - callbacks._position;
            // Writes never grow the array: bytes beyond the window are dropped and the smaller
            // count is returned, so a full window reports 0 bytes written.
            if (write > available)
                write = (int)available;

            if (write > 0)
            {
                fixed (byte* ptr = callbacks._array)
                {
                    Buffer.MemoryCopy(
                        buf,
                        ptr + callbacks._position,
                        available,
                        write
                    );
                }

                callbacks._position += write;
            }

            return write;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private long ClampPosition(long position)
        {
            if (position < _offset)
                return _offset;

            if (position > _end_offset)
                return _end_offset;

            return position;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private long SeekTo(long position)
        {
            // Stores the clamped absolute index as the cursor but returns it relative to the
            // segment. For a segment at offset 100 with length 50, seeking to 170 stores 150 and
            // returns 50.
            position = ClampPosition(position);
            _position = position;
            return position - _offset;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static long SeekCore(ByteArrayIOContextCallbacks callbacks, long offset, int whence)
        {
            // SEEK_FORCE is masked off so a forced seek is handled like a plain one, and unknown
            // modes return -1.
            switch (whence & ~SEEK_FORCE)
            {
                case SEEK_SET:
                    // Offsets from callers are relative to the segment, so the segment start is
                    // added. Results are returned relative to the segment too.
                    return callbacks.SeekTo(offset + callbacks._offset);
                case SEEK_CUR:
                    return callbacks.SeekTo(offset + callbacks._position);
                case SEEK_END:
                    return callbacks.SeekTo(offset + callbacks._end_offset);
                case SEEK_LEN:
                    // SEEK_LEN returns the segment length.
                    return callbacks._end_offset - callbacks._offset;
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
