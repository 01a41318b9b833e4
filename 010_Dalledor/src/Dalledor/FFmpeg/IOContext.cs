using FFmpeg;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// IO context.
    /// </summary>
    public unsafe partial class IOContext : Common.DisposableBase, IOptionsContainer, IPointerProvider
    {
        /// <summary>
        /// Creates IO context that reads from the specified <see cref="Stream"/>.
        /// </summary>
        public static IOContext ForInputStream(Stream stream, bool leaveOpen = true, int initialBufferSize = DefaultBufferSize)
        {
            Verify.Argument.IsNotNull(stream, nameof(stream));
            Verify.Argument.IsTrue(stream.CanRead, nameof(stream), "Readable stream is required.");

            // false selects read mode. The callbacks wrap the stream, and leaveOpen decides
            // whether disposing them closes it.
            return new IOContext(new StreamIOContextCallbacks(stream, leaveOpen), false, initialBufferSize);
        }

        /// <summary>
        /// Creates IO context that writes to the specified <see cref="Stream"/>.
        /// </summary>
        public static IOContext ForOutputStream(Stream stream, bool leaveOpen = true, int initialBufferSize = DefaultBufferSize)
        {
            Verify.Argument.IsNotNull(stream, nameof(stream));
            Verify.Argument.IsTrue(stream.CanWrite, nameof(stream), "Writable stream is required.");

            // true selects write mode, so the native buffer is flushed through the write callback.
            return new IOContext(new StreamIOContextCallbacks(stream, leaveOpen), true, initialBufferSize);
        }

        /// <summary>
        /// Wraps an existing native AVIO context. When ownsPointer is false, freeing the native
        /// context is left to whoever does own it.
        /// </summary>
        internal IOContext(AVIOContext* context, bool ownsPointer)
        {
            _context = context;
            _ownsPointer = ownsPointer;
            // Fails if the context's av_class has no registered wrapper.
            Class = Library.ClassesLookup.GetRequiredWrapper(context->av_class);
            Options = new ObjectOptions(this);
            Children = new ChildObjects(this, (InstanceLookupDelegate?)null);
        }

        internal AVIOContext* Pointer => _context;

        void* IPointerProvider.Pointer => _context;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected AVIOContext* SafeGetPointer()
        {
            // Every public property goes through this check, so reading from a disposed context
            // throws instead of touching freed memory.
            Verify.State.IsNotDisposed(this, IsDisposed);
            return _context;
        }

        /// <summary>
        /// Set once a format context adopts this IO context. OutputContextData refuses a context
        /// whose Owner is already set.
        /// </summary>
        internal FormatContext Owner { get; set; }

        /// <summary>
        /// 32768 bytes, the default native IO buffer size used by the stream factories.
        /// </summary>
        private const int DefaultBufferSize = 32768;

        private readonly IOContextCallbacks _callbacks;
        private readonly bool _ownsPointer;
        private AVIOContext* _context;

        /// <summary>
        /// <see cref="Class"/> of this object.
        /// </summary>
        public Class Class { get; }

        /// <summary>
        /// Options.
        /// </summary>
        public ObjectOptions Options { get; }

        /// <summary>
        /// Children.
        /// </summary>
        public ChildObjects Children { get; }

        /// <summary>
        /// A null delegate gives a null function pointer, so native code sees that operation as
        /// unsupported.
        /// </summary>
        private static void* GetFunctionPointer<T>(T @delegate) where T : Delegate =>
            @delegate == null ? null : (void*)Marshal.GetFunctionPointerForDelegate(@delegate);
    }

    public unsafe partial class IOContext
    {
        /// <summary>
        /// Posiion.
        /// </summary>
        public long Position => SafeGetPointer()->pos;

        /// <summary>
        /// Is EOF reached.
        /// </summary>
        public bool EOFReached => SafeGetPointer()->eof_reached != 0;

        /// <summary>
        /// Current error code.
        /// </summary>
        public int ErrorCode => SafeGetPointer()->error;

        /// <summary>
        /// Total number of bytes read from this context.
        /// </summary>
        public long BytesRead => SafeGetPointer()->bytes_read;

        /// <summary>
        /// Total number of bytes written by this context.
        /// </summary>
        public long BytesWritten => SafeGetPointer()->bytes_written;

        /// <summary>
        /// Is this context writable.
        /// </summary>
        public bool IsWritable => SafeGetPointer()->write_flag != 0;

        /// <summary>
        /// Min packet size.
        /// </summary>
        public int MinPacketSize => SafeGetPointer()->min_packet_size;

        /// <summary>
        /// Max packet size.
        /// </summary>
        public int MaxPacketSize => SafeGetPointer()->max_packet_size;
    }
}
