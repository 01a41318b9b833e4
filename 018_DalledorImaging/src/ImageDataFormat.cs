/*
 * Describes pixel layouts (packed, planar, indexed, compressed) and holds the built-in formats as
 * static singletons. The static constructor creates each built-in format once and records it in
 * _formats, which GetFormatByName searches by Name. Formats made through the Create methods are
 * not added to that list. Compressed ones are registered with CompressedImageServices instead.
 * Equality is by reference, so code such as the allocator's cache key depends on reusing these
 * instances.
 */
using System.Collections.Generic;
using Dalledor.Framework;

namespace Dalledor.Imaging
{
    public sealed class ImageDataFormat
    {
        private static readonly List<ImageDataFormat> _formats;

        public static ImageDataFormat Binary { get; }

        public static ImageDataFormat Y8 { get; }

        public static ImageDataFormat Y16 { get; }

        public static ImageDataFormat BGR555 { get; }

        public static ImageDataFormat BGR565 { get; }

        public static ImageDataFormat BGR24 { get; }

        public static ImageDataFormat BGRX32 { get; }

        public static ImageDataFormat Y411 { get; }

        public static ImageDataFormat YUY2 { get; }

        public static ImageDataFormat UYVY { get; }

        public static ImageDataFormat IYU2 { get; }

        public static ImageDataFormat NV12 { get; }

        public static ImageDataFormat NV21 { get; }

        public static ImageDataFormat YUV410P { get; }

        public static ImageDataFormat YUV411P { get; }

        public static ImageDataFormat YUV420P { get; }

        public static ImageDataFormat YUV422P { get; }

        public static ImageDataFormat YUV444P { get; }

        /// <summary>
        /// Older names of the packed RGB formats, which store blue first (the Windows RGB order).
        /// </summary>
        public static ImageDataFormat RGB24 => BGR24;

        /// <summary>
        /// Same alias scheme as RGB24: these return the existing instance and create no new format.
        /// </summary>
        public static ImageDataFormat RGB32 => BGRX32;

        public static ImageDataFormat RGB555 => BGR555;

        public static ImageDataFormat RGB565 => BGR565;

        /// <summary>
        /// The list holds the built-in formats only. The name passed for BGRX32 is "BGR32", so
        /// GetFormatByName finds it under that name.
        /// </summary>
        static ImageDataFormat()
        {
            _formats = new List<ImageDataFormat>
            {
                (Binary = CreatePackedFormat("Binary", 1, false, false)),
                (Y8 = CreatePackedFormat("Y8", 8, false, false)),
                (Y16 = CreatePackedFormat("Y16", 16, false, false)),
                (BGR555 = CreatePackedFormat("BGR555", 16, true, false)),
                (BGR565 = CreatePackedFormat("BGR565", 16, true, false)),
                (BGR24 = CreatePackedFormat("BGR24", 24, true, false)),
                (BGRX32 = CreatePackedFormat("BGR32", 32, true, false)),
                (Y411 = CreatePackedFormat("Y411", 12, true, false)),
                (YUY2 = CreatePackedFormat("YUY2", 16, true, false)),
                (UYVY = CreatePackedFormat("UYVY", 16, true, false)),
                (IYU2 = CreatePackedFormat("IYU2", 24, true, false)),
                (NV12 = CreatePlanarFormat("NV12", 2, 12, 2, 2)),
                (NV21 = CreatePlanarFormat("NV21", 2, 12, 2, 2)),
                (YUV410P = CreatePlanarFormat("YUV410P", 3, 9, 4, 4)),
                (YUV411P = CreatePlanarFormat("YUV411P", 3, 12, 4, 1)),
                (YUV420P = CreatePlanarFormat("YUV420P", 3, 12, 2, 2)),
                (YUV422P = CreatePlanarFormat("YUV422P", 3, 16, 2, 1)),
                (YUV444P = CreatePlanarFormat("YUV444P", 3, 24, 1, 1))
            };
        }

        [NotNull]
        public static ImageDataFormat CreatePackedFormat([NotNull] string name, int bpp, bool color, bool alpha)
        {
            return new ImageDataFormat(name, ImageDataFormatType.Packed, 1, bpp, color, alpha);
        }

        /// <summary>
        /// Bpp counts bits per pixel over all planes. For YUV420P, 8 bits of luma plus two chroma
        /// planes each subsampled 2 by 2 gives 8 + 16 / 4 = 12; for YUV410P with 4 by 4 it gives 8
        /// + 16 / 16 = 9.
        /// </summary>
        [NotNull]
        public static ImageDataFormat CreatePlanarFormat([NotNull] string name, int planes, int bpp, int hChromaSubSamplingFactor, int vChromaSubSamplingFactor, bool alpha = false)
        {
            Verify.Argument.IsPositive(hChromaSubSamplingFactor, "hChromaSubSamplingFactor");
            Verify.Argument.IsPositive(vChromaSubSamplingFactor, "vChromaSubSamplingFactor");

            return new ImageDataFormat(name, ImageDataFormatType.Planar, planes, bpp, true, alpha, null, null, hChromaSubSamplingFactor, vChromaSubSamplingFactor);
        }

        /// <summary>
        /// The color and alpha flags come from the palette format, since the pixels are only
        /// indices into it.
        /// </summary>
        [NotNull]
        public static ImageDataFormat CreateIndexedFormat([NotNull] string name, int bpp, [NotNull] ImageDataFormat paletteFormat)
        {
            Verify.Argument.IsNotNull(paletteFormat, "paletteFormat");

            return new ImageDataFormat(name, ImageDataFormatType.Indexed, 1, bpp, paletteFormat.HasColor, paletteFormat.HasAlphaChannel, paletteFormat);
        }

        /// <summary>
        /// Bpp is 0 because the size of compressed data does not follow from the pixel count; the
        /// service registered here handles such formats.
        /// </summary>
        [NotNull]
        public static ImageDataFormat CreateCompressedFormat([NotNull] string name, [NotNull] ImageDataFormat underlyingFormat, [NotNull] ICompressedFormatService service)
        {
            Verify.Argument.IsNotNull(underlyingFormat, "underlyingFormat");
            Verify.Argument.IsNotNull(service, "service");

            var format = new ImageDataFormat(name, ImageDataFormatType.Compressed, 1, 0, underlyingFormat.HasColor, underlyingFormat.HasAlphaChannel, underlyingFormat: underlyingFormat);
            CompressedImageServices.RegisterService(format, service);
            return format;
        }

        [NotNull]
        public static ImageDataFormat CreateCompressedFormat([NotNull] string name, bool color, bool alpha, [NotNull] ICompressedFormatService service)
        {
            Verify.Argument.IsNotNull(service, "service");

            var format = new ImageDataFormat(name, ImageDataFormatType.Compressed, 1, 0, color, alpha);
            CompressedImageServices.RegisterService(format, service);
            return format;
        }

        /// <summary>
        /// Matching is case-sensitive and stops at the first hit. An unknown name fails
        /// verification and does not return null.
        /// </summary>
        [NotNull]
        public static ImageDataFormat GetFormatByName([NotNull] string name)
        {
            ImageDataFormat format = null;

            foreach (var imageDataFormat in _formats)
            {
                if (imageDataFormat.Name == name)
                {
                    format = imageDataFormat;
                    break;
                }
            }

            Verify.Argument.IsFalse(format == null, "name", "Format not found.");

            return format;
        }

        public ImageDataFormat([NotNull] string name, ImageDataFormatType formatType, int planes, int bpp, bool color, bool alpha, [CanBeNull] ImageDataFormat paletteFormat = null, [CanBeNull] ImageDataFormat underlyingFormat = null, int hChromaSubSamplingFactor = 0, int vChromaSubSamplingFactor = 0)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, "name");
            Verify.Argument.IsPositive(planes, "planes");
            Verify.Argument.IsNotNegative(bpp, "bpp");

            Name = name;
            FormatType = formatType;
            Planes = planes;
            Bpp = bpp;
            HasColor = color;
            HasAlphaChannel = alpha;
            PaletteFormat = paletteFormat;
            UnderlyingFormat = underlyingFormat;
            HChromaSubSamplingFactor = hChromaSubSamplingFactor;
            VChromaSubSamplingFactor = vChromaSubSamplingFactor;
        }

        [NotNull]
        public string Name { get; }

        public ImageDataFormatType FormatType { get; }

        public int Bpp { get; }

        public int Planes { get; }

        public int HChromaSubSamplingFactor { get; }

        public int VChromaSubSamplingFactor { get; }

        [CanBeNull]
        public ImageDataFormat PaletteFormat { get; }

        [CanBeNull]
        public ImageDataFormat UnderlyingFormat { get; }

        public bool HasAlphaChannel { get; }

        public bool HasColor { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
