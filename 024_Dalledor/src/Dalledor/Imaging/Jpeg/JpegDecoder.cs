/*
 * Wraps a native libjpeg decompression context in a small state machine. A SetInput overload
 * creates the context and attaches either a stream source manager or an array input, moving State
 * from InputRequired to ReadHeaderRequired. The getters read that context and return 0 or Unknown
 * while none exists. Reset frees the context and source and returns to InputRequired. Dispose
 * frees the same things before the base class frees the shared error manager.
 */
using System;
using System.IO;
using Dalledor.Imaging.Jpeg.IO;
using Dalledor.Imaging.Jpeg.Native;
using Dalledor.Verify;
using GCHandle = System.Runtime.InteropServices.GCHandle;

namespace Dalledor.Imaging.Jpeg
{
    public unsafe partial class JpegDecoder : Context
    {
        private jpeg_decompress_struct* _context;
        private jpeg_source_mgr* _source;
        /// <summary>
        /// Function pointer to the routine that releases _source, recorded together with it in
        /// SetInput(Stream).
        /// </summary>
        private delegate*<jpeg_source_mgr*, void> _sourceFree;
        /// <summary>
        /// Handle used for array input; the array SetInput overloads free it if setup throws.
        /// </summary>
        private GCHandle _sourceHandle1;

        public JpegDecoder()
        {
        }

        private jpeg_decompress_struct* CreateContext()
        {
            var context = Library.AllocStruct<jpeg_decompress_struct>();

            try
            {
                // libjpeg requires err to be set before jpeg_create_decompress. If creation
                // throws, the struct is freed before rethrowing.
                context->err = GetErrorManager();
                jpeglib.jpeg_create_decompress(context);
            }
            catch
            {
                Library.FreeStruct(context);
                throw;
            }

            return context;
        }

        public JpegDecoderState State { get; private set; }

        public void SetInput(Stream stream)
        {
            Argument.IsNotNull(stream, nameof(stream));
            Argument.IsTrue(stream.CanRead, nameof(stream), "Readable stream is required.");
            // A second SetInput without Reset fails here, because State is already
            // ReadHeaderRequired.
            Verify.State.IsTrue(State == JpegDecoderState.InputRequired, "Invalid state.");

            _context = CreateContext();

            try
            {
                // Stream input goes through an 8192-byte buffer.
                _source = StaticStreamReadCallbacks.Alloc(stream, 8192);
                _sourceFree = StaticStreamReadCallbacks.FreeMethod;
                _context->src = _source;
            }
            catch
            {
                // src is cleared first, so the context no longer refers to the source manager
                // being freed.
                _context->src = null;
                _sourceFree = null;

                if (_source != null)
                {
                    StaticStreamReadCallbacks.Free(_source);
                    _source = null;
                }

                FreeContext();
                throw;
            }

            // State advances only when every step succeeded. After a failure it stays
            // InputRequired, so SetInput can be retried.
            State = JpegDecoderState.ReadHeaderRequired;
        }

        public void SetInput(byte[] input)
        {
            Argument.IsNotNull(input, nameof(input));
            Argument.IsTrue(input.Length > 0, nameof(input), "Must be non-empty.");
            Verify.State.IsTrue(State == JpegDecoderState.InputRequired, "Invalid state.");

            _context = CreateContext();

            try
            {
                SetArrayAsInput(input, 0, input.Length);
            }
            catch
            {
                if (_sourceHandle1.IsAllocated)
                {
                    _sourceHandle1.Free();
                }

                FreeContext();
                throw;
            }

            State = JpegDecoderState.ReadHeaderRequired;
        }

        public void SetInput(byte[] input, int offset, int count)
        {
            Argument.IsNotNull(input, nameof(input));
            Argument.IsNotNegative(offset, nameof(offset));
            Argument.IsPositive(count, nameof(count));
            Verify.State.IsTrue(State == JpegDecoderState.InputRequired, "Invalid state.");

            _context = CreateContext();

            try
            {
                SetArrayAsInput(input, offset, count);
            }
            catch
            {
                if (_sourceHandle1.IsAllocated)
                {
                    _sourceHandle1.Free();
                }

                FreeContext();
                throw;
            }

            State = JpegDecoderState.ReadHeaderRequired;
        }

        public void SetInput(ArraySegment<byte> input)
        {
            // A default ArraySegment has Count 0, so this check rejects it before its null Array
            // is reached.
            Argument.IsTrue(input.Count > 0, nameof(input), "Must be non-empty.");
            Verify.State.IsTrue(State == JpegDecoderState.InputRequired, "Invalid state.");

            _context = CreateContext();

            try
            {
                SetArrayAsInput(input.Array, input.Offset, input.Count);
            }
            catch
            {
                if (_sourceHandle1.IsAllocated)
                {
                    _sourceHandle1.Free();
                }

                FreeContext();
                throw;
            }

            State = JpegDecoderState.ReadHeaderRequired;
        }

        public uint ImageWidth
        {
            get => _context == null ? 0 : _context->image_width;
        }

        public uint ImageHeight
        {
            get => _context == null ? 0 : _context->image_height;
        }

        public ColorSpace ColorSpace
        {
            get => _context == null ? ColorSpace.Unknown : (ColorSpace)_context->jpeg_color_space;
        }

        public int NumberOfComponents
        {
            get => _context == null ? 0 : _context->num_components;
        }

        public ColorSpace OutputColorSpace
        {
            get => _context == null ? ColorSpace.Unknown : (ColorSpace)_context->out_color_space;
            // Needs a context, so setting it must follow a successful SetInput.
            set { Verify.State.IsTrue(_context != null, "Invalid state."); _context->out_color_space = (J_COLOR_SPACE)value; }
        }

        public void Reset()
        {
            if (IsDisposed)
            {
                return;
            }

            // Nothing is allocated in InputRequired, so only the other states free anything.
            switch (State)
            {
                case JpegDecoderState.InputRequired:
                    break;
                default:
                    FreeContext();
                    FreeSource();
                    State = JpegDecoderState.InputRequired;
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The context and source are freed first, because the context's err field points at
            // the error manager that base.Dispose frees.
            FreeContext();
            FreeSource();
            base.Dispose(disposing);
            State = JpegDecoderState.Disposed;
        }
    }
}
