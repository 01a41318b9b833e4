/*
 * Decodes BMP pixel rows into a single-byte-per-pixel Matrix and declares the ImageData variants
 * and delegate types that carry image buffers. MatrixBmpLoader plugs into BmpFormatReader<byte>:
 * the base reader calls LoadPalette first and then one Load* method chosen by bit depth, passing
 * the stream positioned at the pixel rows and, for indexed formats, the palette that LoadPalette
 * returned. Each Load* method resizes the shared Matrix through AllocateMemory and writes into its
 * Data array row by row, honouring IsUpsideDown and skipping AlignBytes of padding after each row.
 * Every colour format is reduced to one intensity byte with the same fixed-point weighted sum.
 */
using System;
using System.IO;

namespace Dalledor.Imaging
{
    using Math = System.Math;
    /// <summary>
    /// Loader that fills the wrapped Matrix in place; the loaded image lives in the matrix, so one
    /// instance writes into the same Matrix on every load.
    /// </summary>
    internal sealed class MatrixBmpLoader : BmpFormatReader<byte>
    {
        /// <summary>
        /// Target of every load; AllocateMemory resizes it and the Load* methods write straight
        /// into its Data array.
        /// </summary>
        private readonly Matrix _matrix;

        public MatrixBmpLoader(Matrix matrix)
        {
            Verify.Argument.IsNotNull(matrix, "matrix");

            _matrix = matrix;
        }

        /// <summary>
        /// Resizes the matrix to the reader's Width and Height and returns its Data array; the
        /// callers treat that array as Height rows of Width bytes, row r starting at r*Width.
        /// </summary>
        private byte[] AllocateMemory()
        {
            _matrix.Resize(this.Width, this.Height);
            return _matrix.Data;
        }

        /// <summary>
        /// Turns each BGR palette record into one intensity byte, so indexed pixels can be mapped
        /// to their final value with a single lookup.
        /// </summary>
        protected override byte[] LoadPalette(BinaryReader br, int recordsCount)
        {
            // A non-null palette is returned only when it does something: any record count other
            // than 256 marks it as needed.
            bool isRedundant = (recordsCount != 256);
            // At least 256 entries, so any byte index is in range; entries past recordsCount stay
            // 0, e.g. a 2-entry palette gives slots 2..255 of 0.
            var palette = new byte[Math.Max(recordsCount, 256)];

            for (int i = 0; i < recordsCount; i++)
            {
                // Each record is four bytes read little-endian: blue in the low byte, then green,
                // then red; the top byte is ignored.
                uint pval = br.ReadUInt32();

                byte b = unchecked((byte)pval);
                byte g = unchecked((byte)(pval >> 8));
                byte r = unchecked((byte)(pval >> 16));

                // A gray record maps to its own level; the weighted sum below would give the same
                // result, since the weights add up to 16384.
                if ((r == g) && (g == b))
                {
                    palette[i] = r;
                }
                else
                {
                    // The weights 4915, 9667 and 1802 sum to 16384 = 2^14, so the shift divides by
                    // the total and white stays 255; pure red 255 gives 255*4915 = 1253325, >>14 =
                    // 76. The addition binds tighter than >>, so the whole sum is shifted.
                    palette[i] = unchecked((byte)((r * 4915) + (g * 9667) + (b * 1802) >> 14));
                }
                // One entry that does not map index i to the value i is enough to make the palette
                // necessary.
                if (palette[i] != i) isRedundant = true;
            }

            // null means an exact 256-entry identity ramp; Load8bppIndexed checks for null and
            // then keeps the raw bytes.
            return (isRedundant ? palette : null);
        }

        /// <summary>
        /// Called for an image with no pixels; leaves the matrix at 0 by 0.
        /// </summary>
        protected override void LoadEmptyImage()
        {
            _matrix.Resize(0, 0);
        }


        /// <summary>
        /// Unpacks one bit per pixel, most significant bit first, looking each bit up in the
        /// palette; every row starts on a fresh byte, so unused low bits of a row's last byte are
        /// dropped, e.g. width 10 takes 2 bytes and ignores 6 bits.
        /// </summary>
        protected override void Load1bppIndexed(Stream stream, byte[] palette)
        {
            var data = AllocateMemory();
            int alignBytes = AlignBytes;
            int w = Width;

            // Without padding the rows are still byte-aligned, so each branch restarts the bit
            // counter at every row start.
            if (alignBytes == 0)
            {
                if (this.IsUpsideDown)
                {
                    // Bottom-up order: the first stream row goes to the last matrix row, e.g.
                    // width 4 and height 3 fill offsets 8, 4, then 0, and the loop ends when iEnd
                    // drops below zero.
                    int iEnd = data.Length - w;
                    byte b = 0;
                    while (iEnd >= 0)
                    {
                        int i = iEnd;
                        int iNext = i + w;
                        // -1 means no bits remain, forcing a fresh byte read at the start of this
                        // row.
                        int bitPos = -1;
                        while (i != iNext)
                        {
                            if (bitPos == -1)
                            {
                                bitPos = 7;
                                b = unchecked((byte)stream.ReadByte());
                            }
                            // Shifts the current bit to position 0, masks it to 0 or 1 and uses it
                            // as a palette index, then moves to the next lower bit.
                            data[i++] = palette[((b >> (bitPos--)) & 0x01)];
                        }
                        iEnd -= w;
                    }
                }
                else
                {
                    int i = 0;
                    byte b = 0;
                    int bitPos = -1;
                    while (i < data.Length)
                    {
                        // i % w == 0 marks a new row, so a new byte is read there even if bits of
                        // the previous byte remain.
                        if (bitPos == -1 || i % w == 0)
                        {
                            bitPos = 7;
                            b = unchecked((byte)stream.ReadByte());
                        }
                        data[i++] = palette[((b >> (bitPos--)) & 0x01)];
                    }
                }
            }
            else
            {
                if (this.IsUpsideDown)
                {
                    int iEnd = data.Length - w;
                    byte b = 0;
                    while (iEnd >= 0)
                    {
                        int i = iEnd;
                        int iNext = i + w;
                        int bitPos = -1;
                        while (i != iNext)
                        {
                            if (bitPos == -1)
                            {
                                bitPos = 7;
                                b = unchecked((byte)stream.ReadByte());
                            }
                            data[i++] = palette[((b >> (bitPos--)) & 0x01)];
                        }
                        // Padding comes after the pixel bytes of every row and has to be consumed
                        // before the next row is decoded.
                        SkipBytes(stream, alignBytes);
                        iEnd -= w;
                    }
                }
                else
                {
                    int i = 0;
                    byte b = 0;
                    while (i < data.Length)
                    {
                        int iNext = i + w;
                        int bitPos = -1;
                        while (i != iNext)
                        {
                            if (bitPos == -1)
                            {
                                bitPos = 7;
                                b = unchecked((byte)stream.ReadByte());
                            }
                            data[i++] = palette[((b >> (bitPos--)) & 0x01)];
                        }
                        SkipBytes(stream, alignBytes);
                    }
                }
            }
        }

        /// <summary>
        /// Unpacks two pixels per byte, high nibble first, each nibble indexing the palette; for an
        /// odd width the last byte of a row supplies only its high nibble, e.g. width 5 reads 3
        /// bytes and drops the final low nibble.
        /// </summary>
        protected override void Load4bppIndexed(Stream stream, byte[] palette)
        {
            var data = AllocateMemory();
            int alignBytes = AlignBytes;
            int w = Width;

            if (alignBytes == 0)
            {
                if (this.IsUpsideDown)
                {
                    int iEnd = data.Length - w;
                    while (iEnd >= 0)
                    {
                        int i = iEnd;
                        int iNext = i + w;
                        // Even width: every byte fills exactly two pixels, so i lands on iNext
                        // without stepping past it.
                        if (w % 2 == 0)
                        {
                            while (i != iNext)
                            {
                                int b = stream.ReadByte();
                                data[i++] = palette[(b >> 4)];
                                data[i++] = palette[(b & 0x0f)];
                            }
                        }
                        else
                        {
                            // Odd width: stop one pixel early so the pair loop cannot write into
                            // the next row, then decode the final pixel on its own.
                            iNext--;
                            while (i != iNext)
                            {
                                int b = stream.ReadByte();
                                data[i++] = palette[(b >> 4)];
                                data[i++] = palette[(b & 0x0f)];
                            }
                            // This byte carries only the row's last pixel in its high nibble; the
                            // low nibble is ignored.
                            int k = stream.ReadByte();
                            data[i++] = palette[(k >> 4)];
                        }
                        iEnd -= w;
                    }
                }
                else
                {
                    int i = 0;
                    if (w % 2 == 0)
                    {
                        // With even width and no padding the rows follow each other in the stream
                        // with no gap, so the whole array is read as one run of pixel pairs.
                        while (i < data.Length)
                        {
                            int b = stream.ReadByte();
                            data[i++] = palette[b >> 4];
                            data[i++] = palette[b & 0x0f];
                        }
                    }
                    else
                    {
                        while (i < data.Length)
                        {
                            // iEnd is the row's last pixel, which the pair loop leaves for the
                            // single-nibble read below.
                            int iEnd = i + w - 1;
                            while (i < iEnd)
                            {
                                int b = stream.ReadByte();
                                data[i++] = palette[b >> 4];
                                data[i++] = palette[b & 0x0f];
                            }
                            int k = stream.ReadByte();
                            data[i++] = palette[(k >> 4)];
                        }
                    }
                }
            }
            else
            {
                if (this.IsUpsideDown)
                {
                    int iEnd = data.Length - w;
                    while (iEnd >= 0)
                    {
                        int i = iEnd;
                        int iNext = i + w;
                        if (w % 2 == 0)
                        {
                            while (i != iNext)
                            {
                                int b = stream.ReadByte();
                                data[i++] = palette[(b >> 4)];
                                data[i++] = palette[(b & 0x0f)];
                            }
                        }
                        else
                        {
                            iNext--;
                            while (i != iNext)
                            {
                                int b = stream.ReadByte();
                                data[i++] = palette[(b >> 4)];
                                data[i++] = palette[(b & 0x0f)];
                            }
                            int k = stream.ReadByte();
                            data[i++] = palette[(k >> 4)];
                        }
                        SkipBytes(stream, alignBytes);
                        iEnd -= w;
                    }
                }
                else
                {
                    int i = 0;
                    while (i < data.Length)
                    {
                        int iNext = i + w;
                        if (w % 2 == 0)
                        {
                            while (i != iNext)
                            {
                                int b = stream.ReadByte();
                                data[i++] = palette[(b >> 4)];
                                data[i++] = palette[(b & 0x0f)];
                            }
                        }
                        else
                        {
                            iNext--;
                            while (i != iNext)
                            {
                                int b = stream.ReadByte();
                                data[i++] = palette[(b >> 4)];
                                data[i++] = palette[(b & 0x0f)];
                            }
                            int k = stream.ReadByte();
                            data[i++] = palette[(k >> 4)];
                        }
                        SkipBytes(stream, alignBytes);
                    }
                }
            }
        }

        /// <summary>
        /// Copies one byte per pixel straight from the stream into the matrix, then maps every byte
        /// through the palette when LoadPalette returned one.
        /// </summary>
        protected override void Load8bppIndexed(Stream stream, byte[] palette)
        {
            var data = AllocateMemory();
            int alignBytes = AlignBytes;
            int w = Width;

            if (alignBytes == 0)
            {
                if (this.IsUpsideDown)
                {
                    int iEnd = data.Length - w;
                    while (iEnd >= 0)
                    {
                        // Bottom-up: each stream row is read directly into its destination row,
                        // starting with the last row.
                        stream.Read(data, iEnd, w);
                        iEnd -= w;
                    }
                }
                else
                {
                    // Top-down with no padding: the stream's layout matches the array, so one read
                    // fills everything.
                    stream.Read(data, 0, data.Length);
                }
            }
            else
            {
                if (this.IsUpsideDown)
                {
                    int iEnd = data.Length - w;
                    while (iEnd >= 0)
                    {
                        stream.Read(data, iEnd, w);
                        SkipBytes(stream, alignBytes);
                        iEnd -= w;
                    }
                }
                else
                {
                    int i = 0;
                    while (i < data.Length)
                    {
                        stream.Read(data, i, w);
                        SkipBytes(stream, alignBytes);
                        i += w;
                    }
                }
            }

            // null stands for the identity ramp, where the raw bytes already are the intensities.
            if (palette != null)
            {
                // In-place remap, done after all rows are in; the palette has at least 256
                // entries, so every byte value is a valid index.
                for (int i = 0; i < data.Length; ++i) data[i] = palette[data[i]];
            }
        }


        /// <summary>
        /// Reads 16-bit little-endian pixels with 5 bits each of red, green and blue and stores
        /// their weighted intensity.
        /// </summary>
        protected override void Load16bpp555(Stream stream)
        {
            var data = AllocateMemory();
            int alignBytes = AlignBytes;
            int w = Width;

            // leaveOpen is true, so disposing the reader does not close the caller's stream; the
            // encoding plays no part, since only numeric values are read.
            using (var br = new BinaryReader(stream, System.Text.Encoding.UTF8, true))
            {
                if (alignBytes == 0)
                {
                    if (this.IsUpsideDown)
                    {
                        int iEnd = data.Length - w;
                        while (iEnd >= 0)
                        {
                            int i = iEnd;
                            int iNext = i + w;
                            // iEnd moves to the next row up before the inner loop, which works on
                            // the already captured i and iNext.
                            iEnd -= w;
                            while (i != iNext)
                            {
                                var s = br.ReadUInt16();
                                // Red sits in bits 10-14, green in 5-9 and blue in 0-4; bit 15 is
                                // masked out and never used.
                                int r = PixelColorUtils.Expand5((byte)((s & 0x7C00) >> 10));
                                int g = PixelColorUtils.Expand5((byte)((s & 0x03e0) >> 5));
                                int b = PixelColorUtils.Expand5((byte)(s & 0x001f));
                                data[i++] = unchecked((byte)((r * 4915) + (g * 9667) + (b * 1802) >> 14));
                            }
                        }
                    }
                    else
                    {
                        int i = 0;
                        while (i < data.Length)
                        {
                            int iNext = i + w;
                            while (i != iNext)
                            {
                                var s = br.ReadUInt16();
                                int r = PixelColorUtils.Expand5((byte)((s & 0x7C00) >> 10));
                                int g = PixelColorUtils.Expand5((byte)((s & 0x03e0) >> 5));
                                int b = PixelColorUtils.Expand5((byte)(s & 0x001f));
                                data[i++] = unchecked((byte)((r * 4915) + (g * 9667) + (b * 1802) >> 14));
                            }
                        }
                    }
                }
                else
                {
                    if (this.IsUpsideDown)
                    {
                        int iEnd = data.Length - w;
                        while (iEnd >= 0)
                        {
                            int i = iEnd;
                            int iNext = i + w;
                            iEnd -= w;
                            while (i != iNext)
                            {
                                var s = br.ReadUInt16();
                                int r = PixelColorUtils.Expand5((byte)((s & 0x7C00) >> 10));
                                int g = PixelColorUtils.Expand5((byte)((s & 0x03e0) >> 5));
                                int b = PixelColorUtils.Expand5((byte)(s & 0x001f));
                                data[i++] = unchecked((byte)((r * 4915) + (g * 9667) + (b * 1802) >> 14));
                            }
                            SkipBytes(stream, alignBytes);
                        }
                    }
                    else
                    {
                        int i = 0;
                        while (i < data.Length)
                        {
                            int iNext = i + w;
                            while (i != iNext)
                            {
                                var s = br.ReadUInt16();
                                int r = PixelColorUtils.Expand5((byte)((s & 0x7C00) >> 10));
                                int g = PixelColorUtils.Expand5((byte)((s & 0x03e0) >> 5));
                                int b = PixelColorUtils.Expand5((byte)(s & 0x001f));
                                data[i++] = unchecked((byte)((r * 4915) + (g * 9667) + (b * 1802) >> 14));
                            }
                            SkipBytes(stream, alignBytes);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same as the 555 loader, except green has 6 bits, so the fields are laid out 5-6-5.
        /// </summary>
        protected override void Load16bpp565(Stream stream)
        {
            var data = AllocateMemory();
            int alignBytes = AlignBytes;
            int w = Width;

            using (var br = new BinaryReader(stream, System.Text.Encoding.UTF8, true))
            {
                if (alignBytes == 0)
                {
                    if (this.IsUpsideDown)
                    {
                        int iEnd = data.Length - w;
                        while (iEnd >= 0)
                        {
                            int i = iEnd;
                            int iNext = i + w;
                            iEnd -= w;
                            while (i != iNext)
                            {
                                var s = br.ReadUInt16();
                                // Red in bits 11-15, green in bits 5-10 (six bits, hence Expand6),
                                // blue in bits 0-4.
                                int r = PixelColorUtils.Expand5((byte)((s & 0xF800) >> 11));
                                int g = PixelColorUtils.Expand6((byte)((s & 0x07E0) >> 5));
                                int b = PixelColorUtils.Expand5((byte)(s & 0x001F));
                                data[i++] = unchecked((byte)((r * 4915) + (g * 9667) + (b * 1802) >> 14));
                            }
                        }
                    }
                    else
                    {
                        int i = 0;
                        while (i < data.Length)
                        {
                            int iNext = i + w;
                            while (i != iNext)
                            {
                                var s = br.ReadUInt16();
                                int r = PixelColorUtils.Expand5((byte)((s & 0xF800) >> 11));
                                int g = PixelColorUtils.Expand6((byte)((s & 0x07E0) >> 5));
                                int b = PixelColorUtils.Expand5((byte)(s & 0x001F));
                                data[i++] = unchecked((byte)((r * 4915) + (g * 9667) + (b * 1802) >> 14));
                            }
                        }
                    }
                }
                else
                {
                    if (this.IsUpsideDown)
                    {
                        int iEnd = data.Length - w;
                        while (iEnd >= 0)
                        {
                            int i = iEnd;
                            int iNext = i + w;
                            iEnd -= w;
                            while (i != iNext)
                            {
                                var s = br.ReadUInt16();
                                int r = PixelColorUtils.Expand5((byte)((s & 0xF800) >> 11));
                                int g = PixelColorUtils.Expand6((byte)((s & 0x07E0) >> 5));
                                int b = PixelColorUtils.Expand5((byte)(s & 0x001F));
                                data[i++] = unchecked((byte)((r * 4915) + (g * 9667) + (b * 1802) >> 14));
                            }
                            SkipBytes(stream, alignBytes);
                        }
                    }
                    else
                    {
                        int i = 0;
                        while (i < data.Length)
                        {
                            int iNext = i + w;
                            while (i != iNext)
                            {
                                var s = br.ReadUInt16();
                                int r = PixelColorUtils.Expand5((byte)((s & 0xF800) >> 11));
                                int g = PixelColorUtils.Expand6((byte)((s & 0x07E0) >> 5));
                                int b = PixelColorUtils.Expand5((byte)(s & 0x001F));
                                data[i++] = unchecked((byte)((r * 4915) + (g * 9667) + (b * 1802) >> 14));
                            }
                            SkipBytes(stream, alignBytes);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads three bytes per pixel in blue, green, red order and stores one intensity byte per
        /// pixel.
        /// </summary>
        protected override void Load24bpp(Stream stream)
        {
            var data = AllocateMemory();
            int alignBytes = AlignBytes;
            int w = Width;

            if (alignBytes == 0)
            {
                if (this.IsUpsideDown)
                {
                    int iEnd = data.Length - w;
                    while (iEnd >= 0)
                    {
                        int i = iEnd;
                        int iNext = i + w;
                        iEnd -= w;
                        while (i != iNext)
                        {
                            // Stream order within a pixel is blue, then green, then red, so the
                            // reads have to stay in this order.
                            int b = stream.ReadByte();
                            int g = stream.ReadByte();
                            int r = stream.ReadByte();
                            // Gray pixels copy their level straight across; the weighted sum would
                            // yield the same value.
                            if ((r == g) && (g == b))
                            {
                                data[i++] = unchecked((byte)r);
                            }
                            else
                            {
                                data[i++] = unchecked((byte)((r * 4915) + (g * 9667) + (b * 1802) >> 14));
                            }
                        }
                    }
                }
                else
                {
                    int i = 0;
                    while (i < data.Length)
                    {

                        int iNext = i + w;
                        while (i != iNext)
                        {
                            int b = stream.ReadByte();
                            int g = stream.ReadByte();
                            int r = stream.ReadByte();
                            if ((r == g) && (g == b))
                            {
                                data[i++] = unchecked((byte)r);
                            }
                            else
                            {
                                data[i++] = unchecked((byte)((r * 4915) + (g * 9667) + (b * 1802) >> 14));
                            }
                        }
                    }
                }
            }
            else
            {
                if (this.IsUpsideDown)
                {
                    int iEnd = data.Length - w;
                    while (iEnd >= 0)
                    {
                        int i = iEnd;
                        int iNext = i + w;
                        iEnd -= w;
                        while (i != iNext)
                        {
                            int b = stream.ReadByte();
                            int g = stream.ReadByte();
                            int r = stream.ReadByte();
                            if ((r == g) && (g == b))
                            {
                                data[i++] = unchecked((byte)r);
                            }
                            else
                            {
                                data[i++] = unchecked((byte)((r * 4915) + (g * 9667) + (b * 1802) >> 14));
                            }
                        }
                        SkipBytes(stream, alignBytes);
                    }
                }
                else
                {
                    int i = 0;
                    while (i < data.Length)
                    {
                        int iNext = i + w;
                        while (i != iNext)
                        {
                            int b = stream.ReadByte();
                            int g = stream.ReadByte();
                            int r = stream.ReadByte();
                            if ((r == g) && (g == b))
                            {
                                data[i++] = unchecked((byte)r);
                            }
                            else
                            {
                                data[i++] = unchecked((byte)((r * 4915) + (g * 9667) + (b * 1802) >> 14));
                            }
                        }
                        SkipBytes(stream, alignBytes);
                    }
                }
            }
        }

        /// <summary>
        /// Reads four-byte pixels, blue in the low byte, and stores one intensity byte each; no
        /// padding skip is done here, since a row of w pixels is 4*w bytes, which is already a
        /// multiple of four.
        /// </summary>
        protected override void Load32bpp(Stream stream)
        {
            var data = AllocateMemory();
            int w = Width;

            using (var br = new BinaryReader(stream, System.Text.Encoding.UTF8, true))
            {
                if (this.IsUpsideDown)
                {
                    int iEnd = data.Length - w;
                    while (iEnd >= 0)
                    {
                        int i = iEnd;
                        int iNext = i + w;
                        iEnd -= w;
                        while (i != iNext)
                        {
                            // Little-endian read: blue in the low byte, then green, then red; the
                            // top byte is dropped.
                            uint px = br.ReadUInt32();
                            byte b = unchecked((byte)px);
                            byte g = unchecked((byte)(px >> 8));
                            byte r = unchecked((byte)(px >> 16));
                            if ((r == g) && (g == b))
                            {
                                data[i++] = r;
                            }
                            else
                            {
                                data[i++] = unchecked((byte)((r * 4915) + (g * 9667) + (b * 1802) >> 14));
                            }
                        }
                    }
                }
                else
                {
                    int i = 0;
                    while (i < data.Length)
                    {
                        int iNext = i + w;
                        while (i != iNext)
                        {
                            uint px = br.ReadUInt32();
                            byte b = unchecked((byte)px);
                            byte g = unchecked((byte)(px >> 8));
                            byte r = unchecked((byte)(px >> 16));
                            if ((r == g) && (g == b))
                            {
                                data[i++] = r;
                            }
                            else
                            {
                                data[i++] = unchecked((byte)((r * 4915) + (g * 9667) + (b * 1802) >> 14));
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds no members; it only forwards the buffer pointer, size, stride and format to ImageData,
    /// so it is distinguished from plain ImageData by its type alone.
    /// </summary>
    public class IndexedImageData : ImageData
    {
        public IndexedImageData(IntPtr scan0, int width, int height, int stride, ImageDataFormat format) :
            base(scan0, width, height, stride, format)
        {
        }
    }

    /// <summary>
    /// ImageData over a matrix's buffer that also keeps the GCHandle used to obtain scan0 and frees
    /// it when disposed.
    /// </summary>
    internal sealed class MatrixData : ImageData
    {
        /// <summary>
        /// Takes the format from the caller; the overload below reads it from the matrix.
        /// </summary>
        public MatrixData(IImageMatrix matrix, System.Runtime.InteropServices.GCHandle handle, IntPtr scan0, int width, int height, int stride, ImageDataFormat format) :
            base(scan0, width, height, stride, format)
        {
            Matrix = matrix;
            GCHandle = handle;
        }
        /// <summary>
        /// Uses matrix.DataFormat as the format, so the described layout follows the matrix itself.
        /// </summary>
        public MatrixData(IImageMatrix matrix, System.Runtime.InteropServices.GCHandle handle, IntPtr scan0, int width, int height, int stride) :
            base(scan0, width, height, stride, matrix.DataFormat)
        {
            this.Matrix = matrix;
            this.GCHandle = handle;
        }
        public IImageMatrix Matrix { get; }

        /// <summary>
        /// Freed in Dispose if still allocated; while it is held, scan0 is expected to point into
        /// the matrix's memory.
        /// </summary>
        public System.Runtime.InteropServices.GCHandle GCHandle { get; }

        /// <summary>
        /// Releases the handle first and then lets ImageData finish its own disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.GCHandle.IsAllocated)
            {
                this.GCHandle.Free();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// ImageData for a three-plane layout: the base holds the first plane at scan0, and the U and V
    /// planes come with separate pointers and their own strides.
    /// </summary>
    public class PlanarImageData : ImageData
    {
        /// <summary>
        /// The first plane's stride goes to the base class; uStride and vStride are kept separately
        /// because the planes may have different row lengths.
        /// </summary>
        public PlanarImageData(IntPtr scan0, IntPtr uData, IntPtr vData, int width, int height, int stride, int uStride, int vStride, ImageDataFormat format) :
            base(scan0, width, height, stride, format)
        {
            UData = uData;
            VData = vData;
            VStride = vStride;
            UStride = uStride;
        }

        public IntPtr UData { get; }

        public IntPtr VData { get; }

        public int UStride { get; }

        public int VStride { get; }
    }

    /// <summary>
    /// Lets a caller ask an object to allocate a given size through one call.
    /// </summary>
    public interface ISupportAllocate
    {
        void Allocate(int size);
    }

    /// <summary>
    /// Callback that receives a raw source pointer with its stride and writes into a target
    /// ImageData using the given CompressionParameters; pointer parameters are not CLS-compliant,
    /// so it is marked CLSCompliant(false) and needs an unsafe context.
    /// </summary>
    [CLSCompliant(false)]
    public unsafe delegate void UnsafeCompressDelegate(byte* source, int sourceStride, ImageData target, CompressionParameters cparams);
}
