using System.IO;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// IO context callbacks.
    /// </summary>
    public unsafe abstract partial class UnsafeIOContextCallbacks : IOContextCallbacks
    {
        /// <summary>
        /// Create a new instance.
        /// </summary>
        protected UnsafeIOContextCallbacks(bool canRead = false, bool canWrite = false, bool canSeek = false)
        {
            if (canRead)
                read_packet_callback = ReadPacket;

            if (canWrite)
                write_packet_callback = WritePacket;

            if (canSeek)
                seek_callback = Seek;
        }
    }

    public abstract unsafe partial class UnsafeIOContextCallbacks
    {
        // Called from native code: an exception from an override must not escape into the native
        // caller, so it is reported as an error result of -1.
        private unsafe int ReadPacket(void* opaque, byte* buf, int buf_size)
        {
            try
            {
                return ReadPacket(buf, buf_size);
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
                return WritePacket(buf, buf_size);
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
                return whence != SEEK_LEN
                    ? Seek(offset, (SeekOrigin)(whence & ~SEEK_FORCE), (whence & SEEK_FORCE) != 0)
                    : GetLength();
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Called to read packet.
        /// </summary>
        protected virtual unsafe int ReadPacket(byte* buf, int buf_size) =>
            AVERROR_EOF;

        /// <summary>
        /// Called to write packet.
        /// </summary>
        protected virtual unsafe int WritePacket(byte* buf, int buf_size) =>
            0;

        /// <summary>
        /// Called to get length.
        /// </summary>
        protected virtual long GetLength() =>
            -1;

        /// <summary>
        /// Called to seek.
        /// </summary>
        protected virtual long Seek(long offset, SeekOrigin seekOrigin, bool force) =>
            -1;
    }
}
