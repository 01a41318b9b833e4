/*
 * Holds the PNG format descriptor and the process-wide PNG writing defaults, and registers PNG
 * with the color conversion registry. The static constructor runs once, before any static member
 * is first used. It creates the format and sets the default compression level to 6. It registers a
 * reflector, decompressors from PNG to four uncompressed formats and compressors from eleven
 * source formats to PNG. The defaults are plain static fields that callers read when they need
 * them. The parameterless PngCompressionParameters constructor copies DefaultCompressionLevel at
 * construction, so a later change affects only objects created afterwards.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Runtime.InteropServices;
using Dalledor.Primitives;

namespace Dalledor.Imaging
{
    /// <summary>
    ///   Provides information about the Png compressed image format.
    /// </summary>
    public static partial class PngImageFormat
    {
        private static ImageDataFormat _png;
        private static int _compressionLevel;
        /// <summary>
        /// Starts as false, since the static constructor leaves it unset.
        /// </summary>
        private static bool _interlaced;

        unsafe static PngImageFormat()
        {
            // The PngService instance lets the format read image sizes from header bytes and
            // recognise .png file extensions.
            _png = ImageDataFormat.CreateCompressedFormat("Png", true, false, new PngService());
            _compressionLevel = 6;

            var reflector = new DefaultReflector(_png);
            ColorSpaceConverter.RegisterConverter(reflector);

            // Decoding is registered only to Y8, Y16, BGR24 and BGRX32.
            ColorSpaceConverter.RegisterConverter(new Decompressor(_png, ImageDataFormat.Y8, Png_to_Y8));
            ColorSpaceConverter.RegisterConverter(new Decompressor(_png, ImageDataFormat.Y16, Png_to_Y16));
            ColorSpaceConverter.RegisterConverter(new Decompressor(_png, ImageDataFormat.BGR24, Png_to_BGR24));
            ColorSpaceConverter.RegisterConverter(new Decompressor(_png, ImageDataFormat.BGRX32, Png_to_BGRX32));

            // The arguments after the two formats are PNG bit depth and color type. Grayscale
            // sources use type 0 with depth 8 or 16, and color sources use type 2 with depth 8;
            // Y16, for example, becomes a 16-bit grayscale PNG.
            ColorSpaceConverter.RegisterConverter(new PngCompressorConverter(ImageDataFormat.Y8, _png, 8, 0, PngImage.Delegates.write_image_direct));
            ColorSpaceConverter.RegisterConverter(new PngCompressorConverter(ImageDataFormat.Y16, _png, 16, 0, PngImage.Delegates.write_image_direct));
            ColorSpaceConverter.RegisterConverter(new PngCompressorConverter(ImageDataFormat.BGR24, _png, 8, 2, PngImage.Delegates.write_image_direct));
            // BGRX32 gets its own writer, unlike the three formats above, which share
            // write_image_direct.
            ColorSpaceConverter.RegisterConverter(new PngCompressorConverter(ImageDataFormat.BGRX32, _png, 8, 2, PngImage.Delegates.write_image_BGRX32));

            // All five planar YUV layouts share one writer and are written as 8-bit color type 2,
            // so YUV input comes out as a truecolor PNG.
            ColorSpaceConverter.RegisterConverter(new PngCompressorConverter(ImageDataFormat.YUV410P, _png, 8, 2, PngImage.Delegates.write_image_planar_YUV));
            ColorSpaceConverter.RegisterConverter(new PngCompressorConverter(ImageDataFormat.YUV411P, _png, 8, 2, PngImage.Delegates.write_image_planar_YUV));
            ColorSpaceConverter.RegisterConverter(new PngCompressorConverter(ImageDataFormat.YUV420P, _png, 8, 2, PngImage.Delegates.write_image_planar_YUV));
            ColorSpaceConverter.RegisterConverter(new PngCompressorConverter(ImageDataFormat.YUV422P, _png, 8, 2, PngImage.Delegates.write_image_planar_YUV));
            ColorSpaceConverter.RegisterConverter(new PngCompressorConverter(ImageDataFormat.YUV444P, _png, 8, 2, PngImage.Delegates.write_image_planar_YUV));
            // NV12 and NV21 each have a writer separate from the planar YUV group and from each
            // other.
            ColorSpaceConverter.RegisterConverter(new PngCompressorConverter(ImageDataFormat.NV12, _png, 8, 2, PngImage.Delegates.write_image_planar_NV12));
            ColorSpaceConverter.RegisterConverter(new PngCompressorConverter(ImageDataFormat.NV21, _png, 8, 2, PngImage.Delegates.write_image_planar_NV21));
        }

        /// <summary>
        ///   Gets the image format description.
        /// </summary>
        /// <value>
        ///   The image format description.
        /// </value>
        [System.Diagnostics.Contracts.Pure]
        public static ImageDataFormat PngDataFormat
        {
            get
            {
                return _png;
            }
        }

        /// <summary>
        ///   Gets or sets the default compression level.
        /// </summary>
        /// <remarks>
        ///   Default is <c>6</c>.
        /// </remarks>
        /// <value>
        ///   The compression level.
        /// </value>
        /// <exception cref="ArgumentOutOfRangeException">
        ///   <paramref name="value"/> is less than zero or greater or equal to <c>10</c>.
        /// </exception>
        public static int DefaultCompressionLevel
        {
            [Pure]
            get
            {
                Contract.Ensures(_compressionLevel >= 0 && _compressionLevel < 10);
                Contract.Ensures(_compressionLevel == Contract.Result<int>());

                return _compressionLevel;
            }
            set
            {
                // The unsigned cast folds both bounds checks into one: -1 becomes 4294967295,
                // which fails the < 10 test just as 10 does, so only 0 to 9 are stored.
                if ((uint)value < 10U)
                {
                    _compressionLevel = value;
                }
                else
                {
                    // An invalid value leaves the previous default unchanged.
                    throw new ArgumentOutOfRangeException("value", "CompressionLevel value must be in range [0..9]");
                }
            }
        }

        /// <summary>
        ///   Gets or sets a value indicating whether to enable interlacing by default.
        /// </summary>
        /// <remarks>
        ///   Default is <c>false</c>.
        /// </remarks>
        /// <value>
        ///   <c>true</c> to enable interlacing by default; otherwise, <c>false</c>.
        /// </value>
        public static bool DefaultEnableInterlacing
        {
            // Marshalled as a one-byte value when it crosses into unmanaged code.
            [return: MarshalAs(UnmanagedType.U1)]
            [Pure]
            get
            {
                Contract.Ensures(Contract.Result<bool>() == _interlaced);

                return _interlaced;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                _interlaced = value;
            }
        }
    }
}
