/*
 * Wraps a native libjpeg compression context in states. SetOutput creates the context and a stream
 * destination, moving State from OutputRequired to SetupRequired. Reset frees the context and
 * destination and returns to OutputRequired. Dispose frees both before the base class frees the
 * shared error manager. Getters fall back to IntegerSlow or 0 while no context exists.
 */
using System.IO;
using Dalledor.Imaging.Jpeg.IO;
using Dalledor.Imaging.Jpeg.Native;
using Dalledor.Verify;

namespace Dalledor.Imaging.Jpeg
{
    public unsafe sealed partial class JpegEncoder : Context
    {
        private jpeg_compress_struct* _context;
        private jpeg_destination_mgr* _dest;
        private delegate*<jpeg_destination_mgr*, void> _destFree;

        private jpeg_compress_struct* CreateContext()
        {
            var context = Library.AllocStruct<jpeg_compress_struct>();
            
            try
            {
                // err is assigned before jpeg_create_compress, as libjpeg requires.
                context->err = GetErrorManager();
                jpeglib.jpeg_create_compress(context);
            }
            catch
            {
                Library.FreeStruct(context);
                throw;
            }

            return context;
        }

        public JpegEncoder()
        {
        }

        public JpegEncoderState State { get; private set; }

        public DctMethod DctMethod
        {
            get => _context != null ? (DctMethod)_context->dct_method : DctMethod.IntegerSlow;
            set
            {
                // Changing the DCT method is allowed only in the Configuration state.
                Verify.State.IsTrue(State == JpegEncoderState.Configuration, "Invalid state.");
                _context->dct_method = (J_DCT_METHOD)value;
            }
        }

        public uint NextScanline
        {
            get => _context != null ? _context->next_scanline : 0;
        }

        public void SetOutput(Stream stream, int bufferSize = 8192)
        {
            Argument.IsNotNull(stream, nameof(stream));
            Argument.IsTrue(stream.CanWrite, nameof(stream), "Writable stream is required.");
            Argument.IsPositive(bufferSize, nameof(bufferSize));
            // Checked before CreateContext, so a repeated call fails instead of creating a second
            // context.
            Verify.State.IsTrue(State == JpegEncoderState.OutputRequired, "Invalid state.");

            _context = CreateContext();

            try
            {
                _dest = StaticStreamWriteCallbacks.Alloc(stream, bufferSize);
                _destFree = StaticStreamWriteCallbacks.FreeMethod;
                _context->dest = _dest;
            }
            catch
            {
                FreeContext();
                throw;
            }

            // State changes only on success. After a failure it remains OutputRequired, so
            // SetOutput can be retried.
            State = JpegEncoderState.SetupRequired;
        }

        public void Reset()
        {
            if (IsDisposed)
            {
                return;
            }

            switch (State)
            {
                case JpegEncoderState.OutputRequired:
                    break;
                default:
                    FreeContext();
                    FreeDest();
                    State = JpegEncoderState.OutputRequired;
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // FreeContext and FreeDest run before base.Dispose, which frees the error manager that
            // the context's err points at.
            FreeContext();
            FreeDest();
            base.Dispose(disposing);
            State = JpegEncoderState.Disposed;
        }
    }
}
