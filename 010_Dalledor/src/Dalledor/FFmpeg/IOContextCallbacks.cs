using FFmpeg;
using System;
using System.Runtime.InteropServices;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// IO context callbacks.
    /// </summary>
    public unsafe partial class IOContextCallbacks : Common.DisposableBase
    {
        /// <summary>
        /// Only this assembly can derive from this class. Subclasses fill the callback properties
        /// in their constructors, and any left null mark that operation as unsupported.
        /// </summary>
        internal IOContextCallbacks()
        {
            _handle = GCHandle.Alloc(this, GCHandleType.Weak);
        }

        /// <summary>
        /// A weak handle to this object, passed to native code as the opaque state: instance
        /// delegates ignore it, static callbacks turn it back into this object (ThisFromOpaque).
        /// </summary>
        internal void* Opaque => (void*)GCHandle.ToIntPtr(_handle);

        /// <summary>
        /// The delegate is held here so it stays alive while native code holds its function
        /// pointer.
        /// </summary>
        internal AVIOContext.read_packet_callback read_packet_callback { get; private protected set; }

        internal AVIOContext.write_packet_callback write_packet_callback { get; private protected set; }

        internal AVIOContext.seek_callback seek_callback { get; private protected set; }

        /// <summary>
        /// Releases the resources used by this object.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_handle.IsAllocated)
                _handle.Free();
        }
    }

    public partial class IOContextCallbacks
    {
        /// <summary>
        /// Seek from the beginning of the file.
        /// </summary>
        protected const int SEEK_SET = 0;

        /// <summary>
        /// Seek from the current position.
        /// </summary>
        protected const int SEEK_CUR = 1;

        /// <summary>
        /// Seek from the end of the file.
        /// </summary>
        protected const int SEEK_END = 2;

        /// <summary>
        /// Return the length of the file.
        /// </summary>
        protected const int SEEK_LEN = 65536;

        /// <summary>
        /// Passive seek.
        /// </summary>
        protected const int SEEK_FORCE = 131072;

        /// <summary>
        /// AVERROR_EOF value
        /// </summary>
        protected const int AVERROR_EOF = -541478725;
    }

    public sealed partial class ByteArrayIOContextCallbacks : IOContextCallbacks
    {
        /// <summary>
        /// Reads and writes inside a range of a managed array. Positions are absolute array
        /// indices, kept between _offset and _end_offset.
        /// </summary>
        private readonly byte[] _array;
        private readonly long _offset;
        private readonly long _end_offset;
        private readonly long _length;

        private long _position;

        private unsafe void SetupCallbacks()
        {
            read_packet_callback = ReadPacket;
            write_packet_callback = WritePacket;
            seek_callback = Seek;
        }
    }

    public partial class ByteArrayIOContextCallbacks
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public ByteArrayIOContextCallbacks(byte[] array)
        {
            Verify.Argument.IsNotNull(array, nameof(array));

            _array = array;
            _offset = 0;
            _length = array.Length;
            _end_offset = _offset + _length;
            _position = _offset;
            SetupCallbacks();
        }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public ByteArrayIOContextCallbacks(ArraySegment<byte> segment)
        {
            // A default ArraySegment has a null array and is rejected. A zero-count segment is
            // accepted.
            _array = segment.Array ?? throw new ArgumentException("Cannot specify empty segment.", nameof(segment));
            _offset = segment.Offset;
            _length = segment.Count;
            _end_offset = _offset + _length;
            _position = _offset;
            SetupCallbacks();
        }
    }
}
