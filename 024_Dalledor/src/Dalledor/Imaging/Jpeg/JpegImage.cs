/*
 * Registers JPEG as a compressed image data format and converts between it and the Y8, BGR24 and
 * BGRX32 packed layouts through libjpeg. The static constructor builds one write table and one
 * read table, each pairing a layout with a libjpeg color space and a row callback. It then creates
 * the format, whose service parses headers, and registers a reflector plus one decoder and one
 * encoder converter per table entry. Encoding runs a JpegEncoder into a chain of native buffers
 * and hands the chain to a callback that copies it out. Compressed data keeps the whole stream in
 * Slice0, and the code reads its Stride as the stream's byte length.
 */
using System;
using System.Collections.Generic;
using Dalledor.Imaging.Jpeg.IO;
using Dalledor.Imaging.Jpeg.Native;
using Dalledor.Primitives;
using Dalledor.Verify;

namespace Dalledor.Imaging.Jpeg
{
    /// <summary>
    /// The JPEG compressed format over libjpeg: its data format, its converters to and from the
    /// packed layouts, and encoding to an array.
    /// </summary>
    public static unsafe class JpegImage
    {
        /// <summary>
        /// Layouts that are written as they are, keyed by layout; libjpeg-turbo takes and gives
        /// BGR orders itself.
        /// </summary>
        private static readonly Dictionary<ImageDataFormat, EncodingOptionsInternal> _writeFormats;
        /// <summary>
        /// Decoding table for the same three layouts: the color space libjpeg is asked to output,
        /// and ReadRows to collect the rows.
        /// </summary>
        private static readonly Dictionary<ImageDataFormat, DecodingOptionsInternal> _readFormats;

        /// <summary>
        /// The order matters: both tables must exist before the converters are built from them, and
        /// DataFormat must be set before the converters that take it are created.
        /// </summary>
        static JpegImage()
        {
            _writeFormats = new Dictionary<ImageDataFormat, EncodingOptionsInternal>
            {
                [ImageDataFormat.Y8] = new EncodingOptionsInternal(ColorSpace.Grayscale, WriteRows),
                [ImageDataFormat.BGR24] = new EncodingOptionsInternal(ColorSpace.ExtBGR, WriteRows),
                [ImageDataFormat.BGRX32] = new EncodingOptionsInternal(ColorSpace.ExtBGRX, WriteRows),
            };

            _readFormats = new Dictionary<ImageDataFormat, DecodingOptionsInternal>
            {
                [ImageDataFormat.Y8] = new DecodingOptionsInternal(J_COLOR_SPACE.JCS_GRAYSCALE, ReadRows),
                [ImageDataFormat.BGR24] = new DecodingOptionsInternal(J_COLOR_SPACE.JCS_EXT_BGR, ReadRows),
                [ImageDataFormat.BGRX32] = new DecodingOptionsInternal(J_COLOR_SPACE.JCS_EXT_BGRX, ReadRows),
            };

            DataFormat = ImageDataFormat.CreateCompressedFormat("JPEG", true, false, new JpegService());

            // Registered before the per-layout converters, over the JPEG format alone.
            ColorSpaceConverter.RegisterConverter(new DefaultReflector(DataFormat));

            // One decoder per read layout, converting from JPEG into that layout.
            foreach (var pair in _readFormats)
                ColorSpaceConverter.RegisterConverter(new JpegDecoderColorConverter(DataFormat, pair.Key, pair.Value));

            // One encoder per write layout, converting from that layout into JPEG.
            foreach (var pair in _writeFormats)
                ColorSpaceConverter.RegisterConverter(new JpegEncoderColorConverter(pair.Key, DataFormat, pair.Value));
        }

        /// <summary>
        /// Set once by the static constructor. EncodeToArray compares a source's format against it
        /// to detect data that is already JPEG.
        /// </summary>
        public static ImageDataFormat DataFormat { get; }

        /// <summary>
        /// Hands libjpeg one row per call. A row's address is Pointer + next_scanline * Stride, and
        /// libjpeg advances next_scanline after each write, so the loop ends after image_height
        /// rows. For example, a 1000-pixel BGR24 row with Stride 3000 puts row 2 at byte 6000. The
        /// cast to long keeps the product from overflowing int on large images. Only Slice0 is
        /// read, so the layout must be a single plane.
        /// </summary>
        private static void WriteRows(jpeg_compress_struct* cinfo, ImageData source)
        {
            var slice = source.Slice0;

            while (cinfo->next_scanline < cinfo->image_height)
            {
                var row = (byte*)slice.Pointer + (long)cinfo->next_scanline * slice.Stride;

                jpeglib_writing.jpeg_write_scanlines(cinfo, &row, 1);
            }
        }

        /// <summary>
        /// Mirror of WriteRows for decoding: each row lands at Pointer + output_scanline * Stride,
        /// until output_height rows have been read.
        /// </summary>
        private static void ReadRows(jpeg_decompress_struct* dinfo, ImageData destination)
        {
            var slice = destination.Slice0;

            while (dinfo->output_scanline < dinfo->output_height)
            {
                var row = (byte*)slice.Pointer + (long)dinfo->output_scanline * slice.Stride;

                jpeglib_reading.jpeg_read_scanlines(dinfo, &row, 1);
            }
        }

        /// <summary>
        /// Encodes into a chain of native blocks and hands the chain to copy.
        /// </summary>
        internal static T Encode<T>(ImageData source, EncodingOptionsInternal format, JpegEncoderOptions options, Func<IntPtr, T> copy)
        {
            // The encoder is disposed only after copy returns, so copy must take everything it
            // needs from the chain before returning.
            using var encoder = new JpegEncoder();

            // The output chain is set up with the requested buffer size before Compress writes
            // into it.
            encoder.SetOutputChain(options.BufferSize);
            encoder.Compress(source, format, options);

            // The chain pointer is passed as IntPtr because a pointer type cannot be a generic
            // type argument of Func.
            return copy((IntPtr)encoder.OutputChain);
        }

        /// <summary>
        /// Rejects null, disposed and zero-sized sources before any native call is made.
        /// </summary>
        public static byte[] EncodeToArray(ImageData source, JpegEncoderOptions? options = null)
        {
            Argument.IsNotNull(source, nameof(source));
            Argument.IsFalse(source.IsDisposed, nameof(source), "Specified image data is disposed.");
            Argument.IsFalse(source.Width <= 0 || source.Height <= 0, nameof(source), "Specified image is empty.");

            options ??= JpegEncoderOptions.Defaults;

            // Data that is already JPEG is copied byte for byte (Stride bytes of Slice0) without
            // re-encoding, and options are ignored.
            if (source.Format == DataFormat)
            {
                var copy = new byte[source.Slice0.Stride];
                System.Runtime.InteropServices.Marshal.Copy(source.Slice0.Pointer, copy, 0, copy.Length);
                return copy;
            }

            // Only the three table layouts can be encoded; no conversion from other layouts is
            // attempted here.
            if (!_writeFormats.TryGetValue(source.Format, out var format))
                throw new NotSupportedException($"Specified image format '{source.Format.Name}' is not supported.");

            // The array is sized to the chain's total length, and the chain is written into it
            // while the array is pinned.
            return Encode(source, format, options, chainPointer =>
            {
                var chain = (BufferChain*)chainPointer;
                var array = new byte[chain->length];

                fixed (byte* ptr = array)
                    chain->WriteTo(ptr);

                return array;
            });
        }

        /// <summary>
        /// Reads the image size from the header of JPEG data held at data.
        /// </summary>
        internal static Size GetImageSize(byte* data, int length)
        {
            // Only the header is parsed; no pixels are decoded.
            using var decoder = new JpegDecoder();

            decoder.SetInput(data, length);
            decoder.ReadHeader();

            return new Size((int)decoder.ImageWidth, (int)decoder.ImageHeight);
        }

        /// <summary>
        /// Decodes the JPEG data of source into target, which has the image's size.
        /// </summary>
        internal static void Decode(ImageData source, ImageData target, DecodingOptionsInternal format)
        {
            // The source's JPEG stream is Slice0, with Stride as its length. After ReadHeader,
            // Decompress writes rows in the color space that format selects through its row
            // reader.
            using var decoder = new JpegDecoder();

            decoder.SetInput((byte*)source.Slice0.Pointer, source.Slice0.Stride);
            decoder.ReadHeader();
            decoder.Decompress(target, format);
        }
    }

    /// <summary>
    /// Header parsing and file-extension matching for the JPEG compressed format.
    /// </summary>
    internal sealed class JpegService : ICompressedFormatService
    {
        /// <summary>
        /// Pins the array so the native decoder can read it in place for the duration of the header
        /// parse.
        /// </summary>
        public unsafe Size ParseHeader(byte[] data)
        {
            Argument.IsNotNull(data, nameof(data));

            fixed (byte* ptr = data)
                return JpegImage.GetImageSize(ptr, data.Length);
        }

        /// <summary>
        /// The comparison ignores case but needs the leading dot: ".JPG" matches, "jpg" does not.
        /// </summary>
        public bool SupportsFileExtension(string fileExtension) =>
            string.Equals(fileExtension, ".jpg", StringComparison.OrdinalIgnoreCase) ||
            string.Equals(fileExtension, ".jpeg", StringComparison.OrdinalIgnoreCase);
    }

    internal sealed partial class JpegEncoderColorConverter
    {
        /// <summary>
        /// Allocates the target's compressed buffer at exactly the chain's length, with the
        /// source's width and height, then copies the chain in. The true returned from the callback
        /// only satisfies Encode's result type and is discarded.
        /// </summary>
        private unsafe void Compress(ImageData source, ImageData target, JpegEncoderOptions options)
        {
            JpegImage.Encode(source, _options, options, chainPointer =>
            {
                var chain = (BufferChain*)chainPointer;

                target.AllocateCompressedImageBuffer(ArrayImageDataBuffer.Allocator, source.Width, source.Height, chain->length);
                chain->WriteTo((byte*)target.Slice0.Pointer);

                return true;
            });
        }
    }
}
