/*
 * Writes image data to a stream as an uncompressed BMP, either 24-bit BGR or 8-bit with the
 * default halftone palette. Write validates its arguments, resolves the Auto format with
 * PickFormat, and WriteY8 or WriteBGR24 looks up a row writer for the source format in a static
 * table before handing it to WriteCore. WriteCore works out the row padding, writes both headers
 * and any palette, and then calls the row writer. Each row writer walks the source from its last
 * row to its first, because a positive biHeight means bottom-up rows. It fills a reusable
 * per-thread buffer one padded row (or one chroma block) at a time and writes that buffer out.
 * CanWrite makes the same format decision without writing anything.
 */
namespace Dalledor.Imaging
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// All members are static; an instance holds no state, and every call shares only the
    /// thread-static scratch buffer and the two writer tables.
    /// </summary>
    public class BmpImage : BmpFormatBase
    {
        private delegate void ReadDataDelegate(ImageData imageData, Stream stream, int lineBytes, int lineSize);

        /// <summary>
        /// Writes only the pixel rows. lineBytes is the number of bytes in a row that carry pixel
        /// data, and lineSize adds the trailing padding, so each row goes to the stream as exactly
        /// lineSize bytes.
        /// </summary>
        private delegate void WriteDataDelegate(ImageData imageData, Stream stream, int lineBytes, int lineSize);

        /// <summary>
        /// Holds the scratch buffer through a weak reference so the garbage collector can reclaim
        /// it between writes. Size is recorded at construction so the size check in GetCachedBuffer
        /// still works after the array has been collected.
        /// </summary>
        private sealed class CachedBuffer
        {
            private readonly WeakReference<byte[]> _buffer;

            public CachedBuffer(byte[] buffer)
            {
                Size = buffer.Length;
                _buffer = new WeakReference<byte[]>(buffer);
            }

            public int Size { get; }

            /// <summary>
            /// Returns false once the array has been collected, which makes GetCachedBuffer
            /// allocate a new one.
            /// </summary>
            public bool TryGetBuffer(out byte[] buffer)
            {
                return _buffer.TryGetTarget(out buffer);
            }
        }

        /// <summary>
        /// Adapts a packed-to-packed converter to the WriteDataDelegate shape; each writer table
        /// entry built with it gets its own instance.
        /// </summary>
        private sealed class PackedWriterHelper
        {
            public PackedWriterHelper(UnsafePackedToPackedConversionDelegate converter)
            {
                Converter = converter;
            }

            private UnsafePackedToPackedConversionDelegate Converter { get; }

            public unsafe void Write(ImageData imageData, Stream stream, int lineBytes, int lineSize)
            {
                // The pointer starts one stride past the last source row and is decremented before
                // each use, so rows come out last to first. For example, with Height 3 and stride
                // 12 it converts at offsets 24, 12 and 0 and then stops at edge; Height must be
                // positive, which Write checks.
                int bytes = imageData.Slice0.Stride;
                byte* edge = (byte*)imageData.Slice0.Pointer;
                byte* pointer = edge + imageData.Height * bytes;
                byte[] buffer = GetCachedBuffer(lineSize);
                fixed (byte* lineptr = buffer)
                {
                    // The buffer is reused for every row, so its padding bytes past lineBytes are
                    // cleared only once, here, before the loop.
                    for (int x = lineBytes; x < lineSize; x++)
                    {
                        lineptr[x] = 0;
                    }

                    do
                    {
                        pointer -= bytes;
                        // Converts a single row of Width pixels; the source stride and the
                        // destination lineSize are passed as each side's row pitch.
                        Converter.Invoke(pointer, bytes, lineptr, lineSize, imageData.Width, 1);
                        stream.Write(buffer, 0, lineSize);
                    }
                    while (pointer != edge);
                }
            }
        }

        /// <summary>
        /// Adapts planar YUV converters that take one block of luma rows together with the one
        /// chroma row that VChromaSubSamplingFactor of those luma rows share. The buffer therefore
        /// holds up to that many converted rows, stacked lineSize apart.
        /// </summary>
        private sealed class PlanarWriterHelper
        {
            public PlanarWriterHelper(UnsafePlanarToPackedConversionDelegate converter)
            {
                Converter = converter;
            }

            private UnsafePlanarToPackedConversionDelegate Converter { get; }

            /// <summary>
            /// Clears the padding tail of every row slot in the buffer, not just the first one,
            /// because a block conversion fills factor rows at once.
            /// </summary>
            private static unsafe void Erase(byte* lineptr, int lineBytes, int lineSize, int factor)
            {
                if (factor > 1)
                {
                    for (int x = lineBytes; x < lineSize; x++)
                    {
                        for (int y = 0; y < factor; y++)
                        {
                            lineptr[x + lineSize * y] = 0;
                        }
                    }
                }
                else
                {
                    for (int x = lineBytes; x < lineSize; x++)
                    {
                        lineptr[x] = 0;
                    }
                }
            }

            /// <summary>
            /// In the NV formats Slice1 holds both chroma channels interleaved, so the converter
            /// gets a null third plane with a stride of 0.
            /// </summary>
            public unsafe void WriteNV(ImageData imageData, Stream stream, int lineBytes, int lineSize)
            {
                int chromaSubsamplingFactorV = imageData.Format.VChromaSubSamplingFactor;
                int bytesYplane = imageData.Slice0.Stride;
                int bytesUVplane = imageData.Slice1.Stride;
                byte* first = (byte*)imageData.Slice0.Pointer;
                byte* pointerYplane = first + imageData.Height * bytesYplane;
                // The chroma pointer starts one chroma row past the chroma row count that
                // PixelColorUtils.Reduce gives for Height, and it is stepped back one chroma row
                // per block.
                byte* pointerUVplane = (byte*)imageData.Slice1.Pointer + PixelColorUtils.Reduce(imageData.Height, chromaSubsamplingFactorV) * bytesUVplane;
                // The buffer must hold a full block of chroma-factor rows of lineSize bytes each.
                byte[] buffer = GetCachedBuffer(lineSize * chromaSubsamplingFactorV);
                fixed (byte* lineptr = buffer)
                {
                    Erase(lineptr, lineBytes, lineSize, chromaSubsamplingFactorV);
                    // When Height is not a multiple of the factor, the bottom chroma row covers
                    // only the leftover luma rows, and it is handled first because the walk starts
                    // at the bottom. For example, with Height 5 and factor 2 the remainder is 1:
                    // luma row 4 is converted alone, then rows 2 to 3 and rows 0 to 1 as pairs.
                    int factor = imageData.Height % chromaSubsamplingFactorV;
                    if (factor > 0)
                    {
                        pointerYplane -= bytesYplane * factor;
                        pointerUVplane -= bytesUVplane;
                        Converter.Invoke(pointerYplane, bytesYplane, pointerUVplane, bytesUVplane, null, 0, lineptr, lineSize, imageData.Width, factor);
                        // Inside the buffer a block's rows lie top-down, so they are written in
                        // reverse order to keep the file bottom-up.
                        for (int y = factor - 1; y >= 0; y--)
                        {
                            stream.Write(buffer, y * lineSize, lineSize);
                        }
                    }

                    // This is a while loop, not do-while, because the partial block may already
                    // have consumed every row. For example, with Height 1 and factor 2 the
                    // remainder pass covers row 0 and this loop never runs.
                    while (pointerYplane != first)
                    {
                        pointerYplane -= bytesYplane * chromaSubsamplingFactorV;
                        pointerUVplane -= bytesUVplane;
                        Converter.Invoke(pointerYplane, bytesYplane, pointerUVplane, bytesUVplane, null, 0, lineptr, lineSize, imageData.Width, chromaSubsamplingFactorV);
                        for (int y = chromaSubsamplingFactorV - 1; y >= 0; y--)
                        {
                            stream.Write(buffer, y * lineSize, lineSize);
                        }
                    }
                }
            }

            /// <summary>
            /// Same block walk as WriteNV, but the U and V planes come from Slice1 and Slice2, each
            /// with its own stride and its own pointer stepped back in step.
            /// </summary>
            public unsafe void Write(ImageData imageData, Stream stream, int lineBytes, int lineSize)
            {
                int chromaSubsamplingFactorV = imageData.Format.VChromaSubSamplingFactor;
                int bytesYplane = imageData.Slice0.Stride;
                int bytesUplane = imageData.Slice1.Stride;
                int bytesVplane = imageData.Slice2.Stride;
                byte* first = (byte*)imageData.Slice0.Pointer;
                byte* pointerYplane = first + imageData.Height * bytesYplane;
                byte* pointerUplane = (byte*)imageData.Slice1.Pointer + PixelColorUtils.Reduce(imageData.Height, chromaSubsamplingFactorV) * bytesUplane;
                byte* pointerVplane = (byte*)imageData.Slice2.Pointer + PixelColorUtils.Reduce(imageData.Height, chromaSubsamplingFactorV) * bytesVplane;
                byte[] buffer = GetCachedBuffer(lineSize * chromaSubsamplingFactorV);
                fixed (byte* lineptr = buffer)
                {
                    Erase(lineptr, lineBytes, lineSize, chromaSubsamplingFactorV);
                    int factor = imageData.Height % chromaSubsamplingFactorV;
                    if (factor > 0)
                    {
                        pointerYplane -= bytesYplane * factor;
                        pointerUplane -= bytesUplane;
                        pointerVplane -= bytesVplane;
                        Converter.Invoke(pointerYplane, bytesYplane, pointerUplane, bytesUplane, pointerVplane, bytesVplane, lineptr, lineSize, imageData.Width, factor);
                        for (int y = factor - 1; y >= 0; y--)
                        {
                            stream.Write(buffer, y * lineSize, lineSize);
                        }
                    }

                    while (pointerYplane != first)
                    {
                        pointerYplane -= bytesYplane * chromaSubsamplingFactorV;
                        pointerUplane -= bytesUplane;
                        pointerVplane -= bytesVplane;
                        Converter.Invoke(pointerYplane, bytesYplane, pointerUplane, bytesUplane, pointerVplane, bytesVplane, lineptr, lineSize, imageData.Width, chromaSubsamplingFactorV);
                        for (int y = chromaSubsamplingFactorV - 1; y >= 0; y--)
                        {
                            stream.Write(buffer, y * lineSize, lineSize);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each thread keeps its own scratch buffer, so concurrent writes on different threads
        /// never share one. On every thread the field starts out null.
        /// </summary>
        [ThreadStatic]
        private static CachedBuffer _cachedBuffer;

        /// <summary>
        /// Reuses the cached array when it is still alive and at least size bytes long; otherwise
        /// it allocates exactly size bytes and caches that array. A reused array can be larger than
        /// requested and keeps old contents, which is why callers write only the lineSize ranges
        /// they fill and clear the padding themselves.
        /// </summary>
        private static byte[] GetCachedBuffer(int size)
        {
            byte[] result;
            if (_cachedBuffer == null || _cachedBuffer.Size < size || !_cachedBuffer.TryGetBuffer(out result))
            {
                result = new byte[size];
                _cachedBuffer = new CachedBuffer(result);
            }

            return result;
        }

        /// <summary>
        /// Built once in the type initializer and keyed by source format; CanWrite and
        /// WriteY8/WriteBGR24 consult the same tables, so their answers agree.
        /// </summary>
        private static readonly Dictionary<ImageDataFormat, WriteDataDelegate> Y8Writers = CreateY8Writers();
        private static readonly Dictionary<ImageDataFormat, WriteDataDelegate> BGR24Writers = CreateRGB24Writers();

        /// <summary>
        /// For Auto, the grayscale sources Y8 and Y16 become 8bpp palette images, and every other
        /// format becomes 24bpp BGR.
        /// </summary>
        private static TargetBmpFormat PickFormat(ImageData imageData)
        {
            ImageDataFormat dataFormat = imageData.Format;
            return dataFormat == ImageDataFormat.Y8 || dataFormat == ImageDataFormat.Y16 ? TargetBmpFormat.DefaultHalftonePalette8bpp : TargetBmpFormat.RGB24bpp;
        }

        /// <summary>
        /// Applies the same rules as Write but returns false instead of throwing: a null, disposed
        /// or empty image, a format value it does not know, or a source format missing from the
        /// chosen table. It does not look at any stream.
        /// </summary>
        public static bool CanWrite(ImageData imageData, BmpImageWriteOptions options = null)
        {
            if (imageData == null || imageData.IsDisposed || imageData.Width <= 0 || imageData.Height <= 0)
            {
                return false;
            }

            // Null options behave like Auto.
            TargetBmpFormat format = options == null ? TargetBmpFormat.Auto : options.Format;
            if (format == TargetBmpFormat.Auto)
            {
                format = PickFormat(imageData);
            }

            switch (format)
            {
                case TargetBmpFormat.RGB24bpp:
                return BGR24Writers.ContainsKey(imageData.Format);

                case TargetBmpFormat.DefaultHalftonePalette8bpp:
                return Y8Writers.ContainsKey(imageData.Format);

                default:
                return false;
            }
        }

        /// <summary>
        /// Throws ArgumentException for a null, disposed or empty image, for a null or read-only
        /// stream, and for an unknown target format. WriteY8 and WriteBGR24 throw
        /// NotSupportedException when no writer exists for the source format. Null options mean
        /// Auto with the default resolution.
        /// </summary>
        public static void Write(ImageData imageData, Stream stream, BmpImageWriteOptions options = null)
        {
            Verify.Argument.IsNotNull(imageData, "imageData");
            Verify.Argument.IsFalse(imageData.IsDisposed, "imageData", "Specified image data is disposed.");
            Verify.Argument.IsTrue(imageData.Width > 0 && imageData.Height > 0, "imageData", "Cannot save empty image.");
            Verify.Argument.IsNotNull(stream, "stream");
            Verify.Argument.IsTrue(stream.CanWrite, "stream", "Specified stream is not writable.");

            TargetBmpFormat format = options == null ? TargetBmpFormat.Auto : options.Format;
            if (format == TargetBmpFormat.Auto)
            {
                format = PickFormat(imageData);
            }

            switch (format)
            {
                case TargetBmpFormat.RGB24bpp:
                WriteBGR24(imageData, stream, options);
                break;

                case TargetBmpFormat.DefaultHalftonePalette8bpp:
                WriteY8(imageData, stream, options);
                break;

                default:
                throw new ArgumentException("Unknown target format specified.", "options");
            }
        }

        /// <summary>
        /// Only uncompressed RGB and BITFIELDS pass this check; any other compression is rejected
        /// by ReadCore.
        /// </summary>
        private static bool IsCompressionMethodSupported(DibCompression compression)
        {
            return compression == DibCompression.RGB || compression == DibCompression.BITFIELDS;
        }

        /// <summary>
        /// Reads the file header and the info header, then throws InvalidDataException on a wrong
        /// magic value and NotSupportedException on an unsupported compression method.
        /// </summary>
        private static void ReadCore(Stream stream, ReadDataDelegate method)
        {
            // The leaveOpen argument keeps the caller's stream open when the reader is disposed.
            using (var reader = new BinaryReader(stream, Encoding.UTF8, true))
            {
                var fileHeader = new BITMAPFILEHEADER(reader);
                if (fileHeader.bfType != BITMAPFILEHEADER.BMP_MAGIC_COOKIE)
                {
                    throw new InvalidDataException("Stream does not contain BMP image.");
                }

                var infoHeader = new BITMAPINFOHEADER(reader);
                if (!IsCompressionMethodSupported(infoHeader.biCompression))
                {
                    throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, "Loading of bitmaps with compression method '{0}' is not supported.", infoHeader.biCompression));
                }
            }
        }

        /// <summary>
        /// Rows take lineBytes of pixel data plus bytesPadding. For example, Width 10 at 24bpp
        /// gives Reduce(240, 8) = 30 bytes; if GetAlignBytesCount returns 2, lineSize is 32, and
        /// Height 5 gives a bufferSize of 160.
        /// </summary>
        private static void WriteCore(ImageData imageData, Stream stream, short bitsPerPixel, byte[] palette, WriteDataDelegate method, BmpImageWriteOptions options)
        {
            int bytesPadding = ImagingUtility.GetAlignBytesCount(imageData.Width, bitsPerPixel);
            int lineBytes = PixelColorUtils.Reduce(imageData.Width * bitsPerPixel, 8);
            int lineSize = lineBytes + bytesPadding;
            int bufferSize = lineSize * imageData.Height;
            // bfOffBits assumes the marshaled sizes of both header structs match the bytes their
            // Write methods emit, and the palette is placed immediately after the headers.
            int pixeldataOffset = Marshal.SizeOf(typeof(BITMAPFILEHEADER)) + Marshal.SizeOf(typeof(BITMAPINFOHEADER)) + ((palette != null) ? palette.Length : 0);

            // Disposing the writer at the end of this block flushes the headers to the stream.
            // That must happen before the palette and the pixel rows, which are written to the
            // stream directly.
            using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                var fileHeader = new BITMAPFILEHEADER()
                {
                    bfType = BITMAPFILEHEADER.BMP_MAGIC_COOKIE,
                    bfSize = pixeldataOffset + bufferSize,
                    bfOffBits = pixeldataOffset
                };

                fileHeader.Write(writer);

                // A positive biHeight marks the rows as bottom-up, which is the order every row
                // writer produces. A biClrUsed of 0 means the full palette for the bit count.
                var infoHeader = new BITMAPINFOHEADER()
                {
                    biSize = (uint)Marshal.SizeOf(typeof(BITMAPINFOHEADER)),
                    biWidth = imageData.Width,
                    biHeight = imageData.Height,
                    biPlanes = 1,
                    biBitCount = bitsPerPixel,
                    biCompression = DibCompression.RGB,
                    biSizeImage = (uint)bufferSize,
                    biXPelsPerMeter = (options != null) ? options.PixelsPerMeterX : BmpImageWriteOptions.DefaultPixelsPerMeterX,
                    biYPelsPerMeter = (options != null) ? options.PixelsPerMeterY : BmpImageWriteOptions.DefaultPixelsPerMeterY,
                    biClrUsed = 0,
                    biClrImportant = 0
                };

                infoHeader.Write(writer);
            }

            // Only the 8bpp path supplies a palette; the 24bpp path passes null, and then no
            // palette bytes and no palette offset are added.
            if (palette != null)
            {
                stream.Write(palette, 0, palette.Length);
            }

            method(imageData, stream, lineBytes, lineSize);
        }

        /// <summary>
        /// Copies lineBytes raw bytes of each Slice0 row, last row first. It suits any source whose
        /// first slice already has the target layout: BGR24 for 24bpp, and Y8 or the luma plane of
        /// the YUV formats for 8bpp.
        /// </summary>
        private static unsafe void WriteSlice0WithoutConversion(ImageData imageData, Stream stream, int lineBytes, int lineSize)
        {
            int bytes = imageData.Slice0.Stride;
            byte* edge = (byte*)imageData.Slice0.Pointer;
            byte* pointer = edge + imageData.Height * bytes;
            byte[] buffer = GetCachedBuffer(lineSize);
            fixed (byte* lineptr = buffer)
            {
                for (int x = lineBytes; x < lineSize; x++)
                {
                    lineptr[x] = 0;
                }

                do
                {
                    pointer -= bytes;
                    ImagingUtility.CopyMemory(pointer, lineptr, lineBytes);
                    stream.Write(buffer, 0, lineSize);
                }
                while (pointer != edge);
            }
        }

        /// <summary>
        /// Planar and NV sources use their luma plane as-is, so their chroma is dropped; packed
        /// color, Binary and Y16 sources are converted row by row through ColorSpaceConverter.
        /// </summary>
        private static unsafe Dictionary<ImageDataFormat, WriteDataDelegate> CreateY8Writers()
        {
            return new Dictionary<ImageDataFormat, WriteDataDelegate>()
            {
                { ImageDataFormat.Binary, new PackedWriterHelper(ColorSpaceConverter.BIN_to_Y8).Write },
                { ImageDataFormat.Y8, WriteSlice0WithoutConversion },
                { ImageDataFormat.Y16, new PackedWriterHelper(ColorSpaceConverter.Y16_to_Y8).Write },
                { ImageDataFormat.BGR555, new PackedWriterHelper(ColorSpaceConverter.BGR555_to_Y8).Write },
                { ImageDataFormat.BGR565, new PackedWriterHelper(ColorSpaceConverter.BGR565_to_Y8).Write },
                { ImageDataFormat.BGR24, new PackedWriterHelper(ColorSpaceConverter.BGR24_to_Y8).Write },
                { ImageDataFormat.BGRX32, new PackedWriterHelper(ColorSpaceConverter.BGRX32_to_Y8).Write },
                { ImageDataFormat.NV12, WriteSlice0WithoutConversion },
                { ImageDataFormat.NV21, WriteSlice0WithoutConversion },
                { ImageDataFormat.YUV410P, WriteSlice0WithoutConversion },
                { ImageDataFormat.YUV411P, WriteSlice0WithoutConversion },
                { ImageDataFormat.YUV420P, WriteSlice0WithoutConversion },
                { ImageDataFormat.YUV422P, WriteSlice0WithoutConversion },
                { ImageDataFormat.YUV444P, WriteSlice0WithoutConversion },
            };
        }

        /// <summary>
        /// Writes 8 bits per pixel with the palette from ImagingUtility.GetDefaultHalftonePalette
        /// placed between the headers and the pixel data.
        /// </summary>
        private static void WriteY8(ImageData imageData, Stream stream, BmpImageWriteOptions options)
        {
            WriteDataDelegate method;
            if (!Y8Writers.TryGetValue(imageData.Format, out method))
            {
                throw new NotSupportedException("Format '" + imageData.Format.Name + "' is not supported as a source format for 8bpp BMP image.");
            }

            WriteCore(imageData, stream, 8, ImagingUtility.GetDefaultHalftonePalette(), method, options);
        }

        /// <summary>
        /// NV12 and NV21 go through WriteNV because their chroma is interleaved in a single plane;
        /// the other YUV formats use the three-plane Write. BGR24 is copied without conversion.
        /// </summary>
        private static unsafe Dictionary<ImageDataFormat, WriteDataDelegate> CreateRGB24Writers()
        {
            return new Dictionary<ImageDataFormat, WriteDataDelegate>()
            {
                { ImageDataFormat.Binary, new PackedWriterHelper(ColorSpaceConverter.BIN_to_BGR24).Write },
                { ImageDataFormat.Y8, new PackedWriterHelper(ColorSpaceConverter.Y8_to_BGR24).Write },
                { ImageDataFormat.Y16, new PackedWriterHelper(ColorSpaceConverter.Y16_to_BGR24).Write },
                { ImageDataFormat.BGR555, new PackedWriterHelper(ColorSpaceConverter.BGR555_to_BGR24).Write },
                { ImageDataFormat.BGR565, new PackedWriterHelper(ColorSpaceConverter.BGR565_to_BGR24).Write },
                { ImageDataFormat.BGR24, WriteSlice0WithoutConversion },
                { ImageDataFormat.BGRX32, new PackedWriterHelper(ColorSpaceConverter.BGRX32_to_BGR24).Write },
                { ImageDataFormat.NV12, new PlanarWriterHelper(ColorSpaceConverter.NV12_to_BGR24).WriteNV },
                { ImageDataFormat.NV21, new PlanarWriterHelper(ColorSpaceConverter.NV21_to_BGR24).WriteNV },
                { ImageDataFormat.YUV410P, new PlanarWriterHelper(ColorSpaceConverter.YUV410P_to_BGR24).Write },
                { ImageDataFormat.YUV411P, new PlanarWriterHelper(ColorSpaceConverter.YUV411P_to_BGR24).Write },
                { ImageDataFormat.YUV420P, new PlanarWriterHelper(ColorSpaceConverter.YUV420P_to_BGR24).Write },
                { ImageDataFormat.YUV422P, new PlanarWriterHelper(ColorSpaceConverter.YUV422P_to_BGR24).Write },
                { ImageDataFormat.YUV444P, new PlanarWriterHelper(ColorSpaceConverter.YUV444P_to_BGR24).Write },
            };
        }

        /// <summary>
        /// Writes 24 bits per pixel with no palette, so the pixel data follows the two headers
        /// directly.
        /// </summary>
        private static void WriteBGR24(ImageData imageData, Stream stream, BmpImageWriteOptions options)
        {
            WriteDataDelegate method;
            if (!BGR24Writers.TryGetValue(imageData.Format, out method))
            {
                throw new NotSupportedException("Format '" + imageData.Format.Name + "' is not supported as a source format for BGR24 BMP image.");
            }

            WriteCore(imageData, stream, 24, null, method, options);
        }
    }
}
