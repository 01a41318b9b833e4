/*
 * Reads a BMP image from a stream or file into a matrix the caller supplies. LoadCore checks the
 * file header's magic value and the info header's compression, then works out dimensions, row
 * direction and padding. It reads any palette and any 16bpp bit-field masks, moves to the pixel
 * data and dispatches on bit count to a virtual per-format loader. Every format loader and the
 * palette loader throw NotSupportedException here, so subclasses override the ones they handle and
 * receive the shared context. The headers, palette and masks are read in that order because they
 * sit back to back in the stream.
 */
using System;
using System.IO;

namespace Dalledor.Imaging
{
    /// <summary>
    /// TColor is the palette entry type that LoadPalette returns and the indexed loaders receive.
    /// </summary>
    public abstract class BmpFormatReader<TMatrix, TColor>
        : BmpFormatBase,
          IImageMatrixReader<TMatrix, Stream>,
          IImageMatrixReader<TMatrix, String>
        where TMatrix : class, IImageMatrix
        where TColor : struct
    {
        /// <summary>
        /// Immutable per-image values taken from the info header and passed to every format loader,
        /// so loaders need not parse the header again.
        /// </summary>
        protected class BmpFormatReaderContext
        {
            public int Width { get; }
            public int Height { get; }
            public Boolean IsUpsideDown { get; }
            /// <summary>
            /// Padding count computed by ImagingUtility.GetAlignBytesCount from the width and the
            /// header's bit count.
            /// </summary>
            public int AlignBytes { get; }

            public BmpFormatReaderContext(int width, int height, Boolean isUpsideDown, int alignBytes)
            {
                this.Width = width;
                this.Height = height;
                this.IsUpsideDown = isUpsideDown;
                this.AlignBytes = alignBytes;
            }
        }

        protected BmpFormatReader()
        {
        }

        /// <summary>
        /// Rejects the stream unless the header's type field equals the BMP magic constant; no
        /// other file header field is checked here.
        /// </summary>
        private static BITMAPFILEHEADER ReadFileHeader(BinaryReader br)
        {
            BITMAPFILEHEADER fileHeader = new BITMAPFILEHEADER(br);
            if(fileHeader.bfType != BITMAPFILEHEADER.BMP_MAGIC_COOKIE)
            {
                throw new InvalidDataException("Stream does not contain BMP image.");
            }
            return fileHeader;
        }

        /// <summary>
        /// An instance method, so a subclass can widen the accepted compression methods through
        /// IsCompressionMethodSupported; any other method fails before palette or pixel data is
        /// read.
        /// </summary>
        private BITMAPINFOHEADER ReadInfoHeader(BinaryReader br)
        {
            BITMAPINFOHEADER infoHeader = new BITMAPINFOHEADER(br);
            if(!IsCompressionMethodSupported(infoHeader.biCompression))
            {
                throw new NotSupportedException(String.Format(System.Globalization.CultureInfo.InvariantCulture, "Loading of bitmaps with compression method '{0}' is not supported.", infoHeader.biCompression));
            }
            return infoHeader;
        }

        /// <summary>
        /// A positive height marks rows stored bottom-up and gives IsUpsideDown true; a negative
        /// height marks top-down rows and is negated, so -100 gives height 100 with IsUpsideDown
        /// false.
        /// </summary>
        private static BmpFormatReaderContext GetContext(BITMAPINFOHEADER bmpHeader)
        {
            int width = bmpHeader.biWidth;
            if (width < 0) throw new InvalidDataException("Image width cannot be negative.");

            int height = bmpHeader.biHeight;
            bool isUpsideDown;
            if (height < 0)
            {
                // int.MinValue has no positive counterpart, so negating it would overflow back to
                // itself.
                if (height == int.MinValue) throw new InvalidDataException("Invalid image height.");
                isUpsideDown = false;
                height = -height;
            }
            else
            {
                isUpsideDown = true;
            }

            return new BmpFormatReaderContext(width, height, isUpsideDown, ImagingUtility.GetAlignBytesCount(width, bmpHeader.biBitCount));
        }

        /// <summary>
        /// Only 1, 4 and 8 bpp get a palette; any other bit count returns 0 whatever biClrUsed
        /// says. For 8bpp, biClrUsed 0 means the full 256 entries, 16 gives 16 entries, and 300 is
        /// more than 256 and throws.
        /// </summary>
        private static int GetPaletteRecordsCount(Int16 bitCount, UInt32 usedColors)
        {
            switch(bitCount)
            {
                case 1:
                case 4:
                case 8:
                    if(usedColors > (UInt32)(1 << bitCount))
                        throw new InvalidDataException(String.Format(System.Globalization.CultureInfo.InvariantCulture, "Invalid number of used colors: {0}.", usedColors));
                    if(usedColors != 0)
                        return (int)usedColors;
                    else
                        return 1 << bitCount;
            }
            return 0;
        }

        protected void LoadCore(TMatrix matrix, Stream stream)
        {
            // bfOffBits counts from the start of the file header, so the starting position is kept
            // for seeking when the stream does not begin at 0; non-seekable streams never use it.
            long pos = stream.CanSeek ? stream.Position : 0;
            // leaveOpen is true, so disposing the reader leaves the caller's stream open; the
            // format loaders read from the stream directly.
            using(BinaryReader br = new BinaryReader(stream, System.Text.Encoding.UTF8, true))
            {
                int bmpDataOffset = ReadFileHeader(br).bfOffBits;
                BITMAPINFOHEADER infoHeader = this.ReadInfoHeader(br);

                BmpFormatReaderContext context = GetContext(infoHeader);
                // A zero width or height skips the palette, the masks and the pixel data, so
                // nothing after the info header is consumed.
                if(context.Width == 0 || context.Height == 0)
                {
                    LoadEmptyImage(matrix);
                    return;
                }

                int colorsCount = GetPaletteRecordsCount(infoHeader.biBitCount, infoHeader.biClrUsed);
                // The palette is null for bit counts that have none; only 1, 4 and 8 bpp reach the
                // indexed loaders, and for those it is loaded.
                TColor[] palette = colorsCount != 0 ? this.LoadPalette(br, colorsCount) : null;

                // 16bpp bit-field masks follow the info header, so they are read before the seek;
                // uncompressed 16bpp images use the default 5-5-5 layout.
                UInt32 rMask = R_MASK_555;
                UInt32 gMask = G_MASK_555;
                UInt32 bMask = 0x001Fu;
                int maskBytes = 0;
                if(infoHeader.biBitCount == 16 && infoHeader.biCompression == DibCompression.BITFIELDS)
                {
                    rMask = br.ReadUInt32();
                    gMask = br.ReadUInt32();
                    bMask = br.ReadUInt32();
                    maskBytes = 12;
                }


                if(stream.CanSeek)
                {
                    stream.Seek(pos + bmpDataOffset, SeekOrigin.Begin);
                }
                else
                {
                    // Without seeking, the bytes already consumed are subtracted from the data
                    // offset and the rest are read and thrown away. The consumed bytes are both
                    // headers, four per palette entry and 12 for masks when present. If the offset
                    // is already reached or passed, nothing is skipped.
                    int skipBytes = System.Runtime.InteropServices.Marshal.SizeOf(typeof(BITMAPFILEHEADER)) + System.Runtime.InteropServices.Marshal.SizeOf(typeof(BITMAPINFOHEADER)) + colorsCount * 4 + maskBytes;
                    bmpDataOffset -= skipBytes;
                    while(bmpDataOffset > 0)
                    {
                        stream.ReadByte();
                        bmpDataOffset--;
                    }
                }

                switch(infoHeader.biBitCount)
                {
                    // Bit count 0 goes to LoadCompressed; with the default
                    // IsCompressionMethodSupported only RGB or BITFIELDS get this far, and
                    // LoadCompressed rejects both as invalid data.
                    case 0: LoadCompressed(matrix, stream, context, infoHeader.biCompression); break;
                    case 1: this.Load1bppIndexed(matrix, stream, context, palette); break;
                    case 4: this.Load4bppIndexed(matrix, stream, context, palette); break;
                    case 8: this.Load8bppIndexed(matrix, stream, context, palette); break;
                    // The three masks were read right after the info header, before the pixel-data
                    // seek.
                    case 16:
                        {
                            this.Load16bpp(matrix, stream, context, rMask, gMask, bMask);
                        }
                        break;
                    case 24: this.Load24bpp(matrix, stream, context); break;
                    case 32: this.Load32bpp(matrix, stream, context); break;
                    default: throw new InvalidDataException(String.Format(System.Globalization.CultureInfo.InvariantCulture, "Invalid bit count value: {0}.", infoHeader.biBitCount));
                }

                return;
            }
        }

        /// <summary>
        /// The stream is not disposed, so the caller keeps ownership; for seekable streams reading
        /// starts at the stream's current position.
        /// </summary>
        public void Load(TMatrix matrix, Stream stream)
        {
            Verify.Argument.IsNotNull(matrix, nameof(matrix));
            Verify.Argument.IsNotNull(stream, nameof(stream));
            Verify.Argument.IsTrue(stream.CanRead, nameof(stream), "Stream is not readable.");

            this.LoadCore(matrix, stream);
        }

        public void Load(TMatrix matrix, string fileName)
        {
            Verify.Argument.IsNotNull(matrix, nameof(matrix));
            Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));

            // FileShare.Read lets others read the file while it is open; the stream is closed
            // after loading or on any exception.
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                this.LoadCore(matrix, fs);
            }
        }

        /// <summary>
        /// Stream.Read may return fewer bytes than asked for, so this loops until count bytes are
        /// stored; a zero return means the stream ended early and throws.
        /// </summary>
        protected static void ReadBytes(Stream stream, byte[] data, int offset, int count)
        {
            while (count > 0)
            {
                int readBytes = stream.Read(data, offset, count);
                if (readBytes == 0) throw new InvalidDataException("Unexpected end of stream.");

                offset += readBytes;
                count -= readBytes;
            }
        }

        /// <summary>
        /// Zero or negative counts do nothing. Seekable streams move forward from the current
        /// position; other streams are read byte by byte and the bytes discarded.
        /// </summary>
        protected static void SkipBytes(Stream stream, int bytes)
        {
            if (bytes <= 0) return;

            if (stream.CanSeek)
            {
                stream.Seek(bytes, SeekOrigin.Current);
            }
            else
            {
                while (bytes > 0)
                {
                    stream.ReadByte();
                    bytes--;
                }
            }
        }

        /// <summary>
        /// Consulted by ReadInfoHeader; overriding it to accept more methods lets such headers
        /// through to LoadCompressed or the bit-count loaders.
        /// </summary>
        protected virtual bool IsCompressionMethodSupported(DibCompression compression)
        {
            return compression == DibCompression.RGB || compression == DibCompression.BITFIELDS;
        }

        /// <summary>
        /// Called in place of any pixel loader when the width or the height is 0.
        /// </summary>
        protected virtual void LoadEmptyImage(TMatrix matrix)
        {
            matrix.Resize(0, 0);
        }

        /// <summary>
        /// Called with the stream just after the info header. The non-seekable skip in LoadCore
        /// counts four bytes per record, so an override that consumes a different amount misplaces
        /// the pixel data on such streams.
        /// </summary>
        protected virtual TColor[] LoadPalette(BinaryReader br, int recordsCount)
        {
            throw new NotSupportedException("Loading of indexed bitmaps is not supported.");
        }

        /// <summary>
        /// Builds the exception first and throws once: JPEG and PNG are reported as not
        /// implemented, and every other compression as invalid data.
        /// </summary>
        protected virtual void LoadCompressed(TMatrix matrix, Stream stream, BmpFormatReaderContext context, DibCompression compression)
        {
            Exception e;

            switch (compression)
            {
                case DibCompression.JPEG: e = new NotSupportedException("Loading of JPEG-compressed BMPs is not implemented."); break;
                case DibCompression.PNG: e = new NotSupportedException("Loading of PNG-compressed BMPs is not implemented."); break;
                default: e = new InvalidDataException("Invalid bitmap format."); break;
            }

            throw e;
        }

        /// <summary>
        /// These per-depth loaders are hooks that throw until a subclass overrides them; each
        /// receives the stream positioned at the first pixel byte.
        /// </summary>
        protected virtual void Load1bppIndexed(TMatrix matrix, Stream stream, BmpFormatReaderContext context, TColor[] palette)
        {
            throw new NotSupportedException("Loading of 1bpp indexed bitmaps is not supported.");
        }

        protected virtual void Load4bppIndexed(TMatrix matrix, Stream stream, BmpFormatReaderContext context, TColor[] palette)
        {
            throw new NotSupportedException("Loading of 4bpp indexed bitmaps is not supported.");
        }

        protected virtual void Load8bppIndexed(TMatrix matrix, Stream stream, BmpFormatReaderContext context, TColor[] palette)
        {
            throw new NotSupportedException("Loading of 8bpp indexed bitmaps is not supported.");
        }

        /// <summary>
        /// Chooses a layout from the exact mask triple, either read in LoadCore or left at its
        /// 5-5-5 defaults; both accepted layouts keep blue in the low five bits.
        /// </summary>
        protected virtual void Load16bpp(TMatrix matrix, Stream stream, BmpFormatReaderContext context, UInt32 rMask, UInt32 gMask, UInt32 bMask)
        {
            if(rMask == R_MASK_555 && gMask == G_MASK_555 && bMask == 0x001Fu)
            {
                Load16bpp555(matrix, stream, context);
                return;
            }

            // 5-6-5 differs from 5-5-5 only in the red and green masks.
            if (rMask == R_MASK_565 && gMask == G_MASK_565 && bMask == 0x001Fu)
            {
                Load16bpp565(matrix, stream, context);
                return;
            }

            throw new NotSupportedException("Loading 16bpp bitmaps with color masks other than 5-5-5 and 5-6-5 is not supported.");
        }

        protected virtual void Load16bpp555(TMatrix matrix, Stream stream, BmpFormatReaderContext context)
        {
            throw new NotSupportedException("Loading of 16bpp-555 bitmaps is not supported.");
        }

        protected virtual void Load16bpp565(TMatrix matrix, Stream stream, BmpFormatReaderContext context)
        {
            throw new NotSupportedException("Loading of 16bpp-565 bitmaps is not supported.");
        }

        protected virtual void Load24bpp(TMatrix matrix, Stream stream, BmpFormatReaderContext context)
        {
            throw new NotSupportedException("Loading of 24bpp bitmaps is not supported.");
        }

        protected virtual void Load32bpp(TMatrix matrix, Stream stream, BmpFormatReaderContext context)
        {
            throw new NotSupportedException("Loading of 32bpp bitmaps is not supported.");
        }
    }
}
