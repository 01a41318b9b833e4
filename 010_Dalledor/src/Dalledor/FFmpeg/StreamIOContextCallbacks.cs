/*
 * Adapts a .NET Stream to the native read, write and seek callbacks, registering each callback
 * only if the stream supports it. Data passes through a reusable managed buffer because Stream
 * works on arrays, not raw pointers. Each callback wrapper catches any exception and returns -1 to
 * native code. Disposing closes the stream only when leaveOpen was false, then frees the handle
 * through the base class.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// <see cref="IOContextCallbacks"/> that works with <see cref="Stream"/>.
    /// </summary>
    public sealed unsafe partial class StreamIOContextCallbacks : IOContextCallbacks
    {
        private readonly bool _leaveOpen;

        /// <summary>
        /// Shared by reads and writes, and replaced only when a larger request arrives.
        /// </summary>
        private byte[] _managed_buffer;

        /// <summary>
        /// Create a new instance.
        /// </summary>
        public StreamIOContextCallbacks(Stream stream, bool leaveOpen = true)
        {
            Verify.Argument.IsNotNull(stream, nameof(stream));

            Stream = stream;

            _leaveOpen = leaveOpen;

            if (stream.CanRead)
                read_packet_callback = ReadPacket;

            if (stream.CanWrite)
                write_packet_callback = WritePacket;

            if (stream.CanSeek)
                seek_callback = Seek;
        }

        private Stream Stream { get; }
    }

    public sealed unsafe partial class StreamIOContextCallbacks
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private byte[] GetBuffer(int buf_size)
        {
            // Grows to max(4096, buf_size). A first request of 1000 bytes allocates 4096 bytes,
            // and a later 32768-byte request replaces that with 32768 bytes.
            if (_managed_buffer == null || _managed_buffer.Length < buf_size)
                _managed_buffer = new byte[System.Math.Max(4 * 1024, buf_size)];

            return _managed_buffer;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static unsafe int ReadCore(StreamIOContextCallbacks callbacks, byte* buf, int buf_size)
        {
            var managed_buf = callbacks.GetBuffer(buf_size);
            // Stream.Read may return fewer bytes than asked for; that count, not buf_size, is what
            // gets copied and reported.
            var read = callbacks.Stream.Read(managed_buf, 0, buf_size);

            if (buf_size == 0)
                return 0;

            // A zero-byte read from the stream means its end, which is reported as AVERROR_EOF
            // rather than 0.
            if (read == 0)
                return AVERROR_EOF;

            Marshal.Copy(managed_buf, 0, new IntPtr(buf), read);

            return read;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static unsafe int WriteCore(StreamIOContextCallbacks callbacks, byte* buf, int buf_size)
        {
            var managed_buf = callbacks.GetBuffer(buf_size);
            Marshal.Copy(new IntPtr(buf), managed_buf, 0, buf_size);
            callbacks.Stream.Write(managed_buf, 0, buf_size);

            // The whole buffer is always reported written.
            return buf_size;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static long SeekCore(StreamIOContextCallbacks callbacks, long offset, int whence)
        {
            // Stream.Length and Stream.Seek throw on a non-seekable stream, so -1 is returned
            // before either is called.
            if (!callbacks.Stream.CanSeek)
                return -1;

            switch (whence & ~SEEK_FORCE)
            {
                case SEEK_SET:
                case SEEK_CUR:
                case SEEK_END:
                    // The SEEK_SET, SEEK_CUR and SEEK_END values 0, 1 and 2 match
                    // SeekOrigin.Begin, Current and End, which is what allows the direct cast.
                    return callbacks.Stream.Seek(offset, (SeekOrigin)whence);
                case SEEK_LEN:
                    // Returns the total size, as FFmpeg's AVSEEK_SIZE asks.
                    return callbacks.Stream.Length;
                default:
                    return -1;
            }
        }

        // Called from native code: a stream exception must not escape into the native caller, so
        // it is reported as an error result of -1.
        private unsafe int ReadPacket(void* opaque, byte* buf, int buf_size)
        {
            try
            {
                return ReadCore(this, buf, buf_size);
            }
            catch
            {
                return -1;
            }
        }

        private unsafe int WritePacket(void* opaque, byte* buf, int buf_size)
        {
            try
            {
                return WriteCore(this, buf, buf_size);
            }
            catch
            {
                return -1;
            }
        }

        private unsafe long Seek(void* opaque, long offset, int whence)
        {
            try
            {
                return SeekCore(this, offset, whence);
            }
            catch
            {
                return -1;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The stream is closed only on explicit disposal, and only when this object was told
            // it owns the stream.
            if (disposing && !_leaveOpen)
                Stream.Dispose();

            base.Dispose(disposing);
        }
    }
}
