using System.Runtime.CompilerServices;
using Dalledor.FFmpeg.Common;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Base wrapper over a native format context shared by input and output contexts; the native
    /// pointer, metadata and IO context are captured once at construction.
    /// </summary>
    public abstract unsafe partial class FormatContext : DisposableBase, IOptionsContainer, IPointerProvider
    {
        private global::FFmpeg.AVFormatContext* _context;
        private protected FormatContextMetadataPointer _metadataPointer;

        internal FormatContext(IFormatContextData data, FormatContextMode mode)
        {
            Mode = mode;

            // The native context comes already opened from the data object; this wrapper does not
            // allocate it.
            _context = data.FormatContext;
            Interrupt = data.InterruptCallback;

            // A caller-supplied IO context takes priority; otherwise the native pb is wrapped
            // without ownership, and with neither the property stays null.
            IOContext = GetIOContext(data);
            if (IOContext != null)
                IOContext.Owner = this;

            // Input metadata is read-only because it comes from the demuxer.
            _metadataPointer = new FormatContextMetadataPointer(_context) { IsReadOnly = mode == FormatContextMode.Input };
            Metadata = new NativeDictionary(_metadataPointer, false);

            Class = Library.ClassesLookup.GetRequiredWrapper(_context->av_class);
            Options = new ObjectOptions(this);
            // Child lookup only matches the IO context, so option traversal reaches nothing else.
            Children = new ChildObjects(this, ChildInstanceLookup);
        }

        private static IOContext GetIOContext(IFormatContextData data)
        {
            IOContext context = data.CustomIOContext;
            if (context != null)
                return context;

            global::FFmpeg.AVFormatContext* formatContext = data.FormatContext;
            if (formatContext->pb != null)
                return new IOContext(formatContext->pb, false);

            return null;
        }

        /// <summary>
        /// Maps a native child pointer back to its managed wrapper; returns null for any pointer
        /// other than the IO context.
        /// </summary>
        private IOptionsContainer ChildInstanceLookup(void* pointer)
        {
            if (IOContext != null)
            {
                if (IOContext.Pointer == pointer)
                    return IOContext;
            }

            return null;
        }

        internal global::FFmpeg.AVFormatContext* Pointer => _context;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private protected global::FFmpeg.AVFormatContext* SafeGetPointer()
        {
            Verify.State.IsNotDisposed(this, IsDisposed);
            return _context;
        }

        /// <summary>
        /// Context mode (wether it's for input or output).
        /// </summary>
        public FormatContextMode Mode { get; }

        /// <summary>
        /// Class (set of properties) of the context.
        /// </summary>
        public Class Class { get; }

        /// <summary>
        /// Options (properties) of the context that could be get/set.
        /// </summary>
        public ObjectOptions Options { get; }

        /// <summary>
        /// Child objects that are associated with this context.
        /// </summary>
        public ChildObjects Children { get; }

        /// <summary>
        /// Collection of metadata entries associated with this context.
        /// </summary>
        public NativeDictionary Metadata { get; }

        /// <summary>
        /// Underlaying IO context.
        /// </summary>
        public IOContext IOContext { get; }

        /// <summary>
        /// Context control flags.
        /// </summary>
        public FormatContextStreamFlags StreamFlags => (FormatContextStreamFlags)SafeGetPointer()->ctx_flags;

        /// <summary>
        /// Callback to interrupt opening/closing operation.
        /// </summary>
        internal InterruptCallback Interrupt { get; }

        /// <summary>
        /// Unlike SafeGetPointer, this returns the pointer without a disposal check.
        /// </summary>
        void* IPointerProvider.Pointer => _context;
    }
}
