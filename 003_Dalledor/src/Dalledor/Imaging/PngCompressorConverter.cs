/*
 * Compresses uncompressed image data into PNG bytes for one fixed source format. It acts both as a
 * registered color converter and as a compressor that accepts parameters. Every public entry point
 * ends in Compress, including the matrix variants that lock source and target data first. Compress
 * resolves an allocator and write options, has the encoder write into a buffer chain destination
 * sized by BufferSize, and hands the result to the target. Bit depth, PNG color type and writer
 * delegate are fixed per instance at construction.
 */
using System;
using System.Diagnostics.Contracts;
using Dalledor.Primitives;

namespace Dalledor.Imaging
{
    internal class PngCompressorConverter : BaseColorConverter, ICompressor
    {
        /// <summary>
        /// PNG color type passed to the encoder as given, for example 0 (grayscale) or 2
        /// (truecolor) as chosen in PngImageFormat's registrations.
        /// </summary>
        private readonly int _colorType;
        private readonly int _bitDepth;
        private readonly png_data_writer _writer;

        public PngCompressorConverter(ImageDataFormat from, ImageDataFormat to, int bitDepth, int colorType, png_data_writer writer)
            : base(from, to)
        {
            _colorType = colorType;
            _bitDepth = bitDepth;
            _writer = writer;
        }

        protected override void ConvertCore(ImageData source, ImageData target)
        {
            // The plain converter path has no parameters, so defaults apply: the array allocator,
            // an 8192-byte buffer size and null options for the encoder.
            Compress(source, target, null);
        }

        /// <summary>
        /// Null is allowed and means defaults; a non-null object of any other CompressionParameters
        /// type is rejected with ArgumentException.
        /// </summary>
        private static PngCompressionParameters GetParams(CompressionParameters cparams)
        {
            PngCompressionParameters result;

            if (cparams != null)
            {
                result = cparams as PngCompressionParameters;

                if (result == null)
                {
                    throw new ArgumentException("Invalid compression parameters type.", "cparams");
                }
            }
            else
            {
                result = null;
            }

            return result;
        }

        [ContractVerification(false)]
        private unsafe void Compress(ImageData source, ImageData target, PngCompressionParameters cparams)
        {
            IImageDataBufferAllocator allocator;
            PngImageWriteOptions options;

            // An allocator left null on the parameters falls back to the array allocator, while
            // the options object is taken from the parameters either way.
            if (cparams != null)
            {
                allocator = cparams.ImageDataBufferAllocator;

                options = cparams.Options;

                if (allocator == null)
                {
                    allocator = ArrayImageDataBuffer.Allocator;
                }
            }
            else
            {
                allocator = ArrayImageDataBuffer.Allocator;
                options = null;
            }

            // Parameters with BufferSize 4096 pass 4096 to the destination; without parameters,
            // 8192 is passed.
            var bufferSize =
                options != null ?
                options.BufferSize :
                8192;

            var context = WriteDestinations.png_buffer_chain_dest(bufferSize);

            // The destination is freed in finally, so a failure in the encoder or while writing
            // the buffer to the target still releases it.
            try
            {
                PngImage.compress(source, _bitDepth, _colorType, context, _writer, options);

                var buffer = WriteDestinations.png_buffer_chain_dest_get(context);

                // Hands the encoded buffer, the resolved allocator and the source width and height
                // to the target.
                Utility.WriteBuffer(buffer, target, allocator, source.Width, source.Height);
            }
            finally
            {
                WriteDestinations.png_buffer_chain_dest_free(context);
            }

            // Keeps this instance, and the writer delegate it holds, reachable until the encoding
            // above has finished.
            GC.KeepAlive(this);
        }

        public virtual void Convert(ImageData source, ImageData target, CompressionParameters cparams)
        {
            var pngcParams = GetParams(cparams);

            Compress(source, target, pngcParams);
        }

        /// <summary>
        /// Only the srcRect part of the source is locked and compressed; the using blocks release
        /// both locks even if compression throws.
        /// </summary>
        public virtual void ConvertMatrix(IImageMatrix source, Rectangle srcRect, IImageMatrix target, CompressionParameters cparams)
        {
            using (var srcdata = source.LockData(srcRect))
            {
                using (var dstdata = target.LockData())
                {
                    // Parameters are checked only after both locks are taken, so a wrong parameter
                    // type still goes through a lock and release before it throws.
                    var pngcParams = GetParams(cparams);

                    Compress(srcdata, dstdata, pngcParams);
                }
            }
        }

        public virtual void ConvertMatrix(IImageMatrix source, IImageMatrix target, CompressionParameters cparams)
        {
            using (var srcdata = source.LockData())
            {
                using (var dstdata = target.LockData())
                {
                    var pngcParams = GetParams(cparams);

                    Compress(srcdata, dstdata, pngcParams);
                }
            }
        }

        public virtual void ConvertToMatrix(ImageData source, IImageMatrix target, CompressionParameters cparams)
        {
            using (var dstdata = target.LockData())
            {
                var pngcParams = GetParams(cparams);

                Compress(source, dstdata, pngcParams);
            }
        }

        public virtual void ConvertFromMatrix(IImageMatrix source, Rectangle srcRect, ImageData target, CompressionParameters cparams)
        {
            using (var srcdata = source.LockData(srcRect))
            {
                var pngcParams = GetParams(cparams);

                Compress(srcdata, target, pngcParams);
            }
        }

        public virtual void ConvertFromMatrix(IImageMatrix source, ImageData target, CompressionParameters cparams)
        {
            using (var srcdata = source.LockData())
            {
                var pngcParams = GetParams(cparams);

                Compress(srcdata, target, pngcParams);
            }
        }
    }
}
