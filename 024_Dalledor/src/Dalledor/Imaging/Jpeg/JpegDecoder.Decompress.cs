using System;
using System.Runtime.InteropServices;
using Dalledor.Imaging.Jpeg.IO;
using Dalledor.Imaging.Jpeg.Native;
using Dalledor.Verify;

namespace Dalledor.Imaging.Jpeg
{
    /// <summary>
    /// The decoder's memory input, the release of its native context and source, and the reading
    /// of the header and of the image.
    /// </summary>
    public unsafe partial class JpegDecoder
    {
        private void FreeContext()
        {
            if (_context == null)
                return;

            jpeglib.jpeg_destroy_decompress(_context);
            Library.FreeStruct(_context);
            _context = null;
        }

        /// <summary>
        /// A source made by the library itself (memory input) is freed with the context; only an
        /// allocated manager has a free routine.
        /// </summary>
        private void FreeSource()
        {
            if (_source != null && _sourceFree != null)
                _sourceFree(_source);

            _source = null;
            _sourceFree = null;

            if (_sourceHandle1.IsAllocated)
                _sourceHandle1.Free();
        }

        /// <summary>
        /// Pins the array for as long as the decoder reads from it.
        /// </summary>
        private void SetArrayAsInput(byte[] input, int offset, int count)
        {
            _sourceHandle1 = GCHandle.Alloc(input, GCHandleType.Pinned);

            SetMemoryAsInput((byte*)_sourceHandle1.AddrOfPinnedObject() + offset, count);
        }

        private void SetMemoryAsInput(byte* input, int count)
        {
            jpeglib.jpeg_mem_src(_context, input, (nuint)count);

            _source = _context->src;
            _sourceFree = null;
        }

        /// <summary>
        /// Reads from native memory that the caller keeps alive until Reset.
        /// </summary>
        internal void SetInput(byte* input, int count)
        {
            Verify.State.IsTrue(State == JpegDecoderState.InputRequired, "Invalid state.");

            _context = CreateContext();

            try
            {
                SetMemoryAsInput(input, count);
            }
            catch
            {
                FreeContext();
                throw;
            }

            State = JpegDecoderState.ReadHeaderRequired;
        }

        public void ReadHeader()
        {
            Verify.State.IsTrue(State == JpegDecoderState.ReadHeaderRequired, "Invalid state.");

            if (jpeglib_reading.jpeg_read_header(_context, Constants.TRUE) != Constants.JPEG_HEADER_OK)
                throw new JpegLibException("JPEG header not found.");

            State = JpegDecoderState.Configuration;
        }

        /// <summary>
        /// Decompresses the image into target, which must have the image's size, through the
        /// reader of its format.
        /// </summary>
        internal void Decompress(ImageData target, DecodingOptionsInternal format)
        {
            Verify.State.IsTrue(State == JpegDecoderState.Configuration, "Invalid state.");

            _context->out_color_space = format.ColorSpace;

            jpeglib_reading.jpeg_start_decompress(_context);
            State = JpegDecoderState.ReadingImage;

            format.Read(_context, target);

            jpeglib_reading.jpeg_finish_decompress(_context);
            State = JpegDecoderState.Done;
        }
    }
}
