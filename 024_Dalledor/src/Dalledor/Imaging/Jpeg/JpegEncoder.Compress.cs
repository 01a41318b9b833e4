using Dalledor.Imaging.Jpeg.IO;
using Dalledor.Imaging.Jpeg.Native;
using Dalledor.Verify;

namespace Dalledor.Imaging.Jpeg
{
    /// <summary>
    /// The encoder's release of its native context and destination, its buffer-chain output and
    /// the compression of one image.
    /// </summary>
    public unsafe sealed partial class JpegEncoder
    {
        private void FreeContext()
        {
            if (_context == null)
                return;

            jpeglib.jpeg_destroy_compress(_context);
            Library.FreeStruct(_context);
            _context = null;
        }

        private void FreeDest()
        {
            if (_dest == null)
                return;

            if (_destFree != null)
                _destFree(_dest);

            _dest = null;
            _destFree = null;
        }

        /// <summary>
        /// Like SetOutput, but collects the output in a chain of native blocks (see OutputChain).
        /// </summary>
        internal void SetOutputChain(int bufferSize)
        {
            Argument.IsPositive(bufferSize, nameof(bufferSize));
            Verify.State.IsTrue(State == JpegEncoderState.OutputRequired, "Invalid state.");

            _context = CreateContext();

            try
            {
                _dest = BufferChainWriteCallbacks.Alloc(bufferSize);
                _destFree = BufferChainWriteCallbacks.FreeMethod;
                _context->dest = _dest;
            }
            catch
            {
                FreeContext();
                throw;
            }

            State = JpegEncoderState.SetupRequired;
        }

        /// <summary>
        /// The compressed data of an output set by SetOutputChain.
        /// </summary>
        internal BufferChain* OutputChain => BufferChainWriteCallbacks.GetChain(_dest);

        /// <summary>
        /// Compresses source: the image description, then the options, then every row through the
        /// writer of the format.
        /// </summary>
        internal void Compress(ImageData source, EncodingOptionsInternal format, JpegEncoderOptions options)
        {
            Verify.State.IsTrue(State == JpegEncoderState.SetupRequired, "Invalid state.");

            _context->image_width = (uint)source.Width;
            _context->image_height = (uint)source.Height;
            _context->input_components = format.Components;
            _context->in_color_space = (J_COLOR_SPACE)format.ColorSpace;

            jpeglib.jpeg_set_defaults(_context);
            State = JpegEncoderState.Configuration;

            if (options.ColorSpace != ColorSpace.Unknown)
                jpeglib.jpeg_set_colorspace(_context, (J_COLOR_SPACE)options.ColorSpace);

            jpeglib.jpeg_set_quality(_context, options.Quality, Constants.TRUE);
            DctMethod = options.DctMethod;

            jpeglib_writing.jpeg_start_compress(_context, Constants.TRUE);
            State = JpegEncoderState.WritingImage;

            format.DataWriter(_context, source);

            jpeglib_writing.jpeg_finish_compress(_context);
            State = JpegEncoderState.Done;
        }
    }
}
