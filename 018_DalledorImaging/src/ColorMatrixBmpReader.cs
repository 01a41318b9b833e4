using System;
using System.IO;
using System.Text;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Fills a ColorMatrix from the pixel section of a BMP stream, one override per supported bit
    /// depth. Every loader sizes the matrix from the context first and then writes each element
    /// exactly once, so nothing left over from an earlier image survives.
    /// </summary>
    public sealed class ColorMatrixBmpReader : BmpFormatReader<ColorMatrix, Color24>
    {
        /// <summary>
        /// Kept public so callers can make their own reader, though the shared Instance is enough
        /// since the class keeps no state between calls.
        /// </summary>
        public ColorMatrixBmpReader()
        {
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        [NotNull]
        public static ColorMatrixBmpReader Instance { get; } = new ColorMatrixBmpReader();

        /// <summary>
        /// Allocates memory for matrix data and returns the data array.
        /// </summary>
        /// <param name="matrix">Target matrix.</param>
        /// <param name="context">Reader context.</param>
        /// <returns>Matrix data array.</returns>
        private static Color24[] AllocateMemory(ColorMatrix matrix, BmpFormatReaderContext context)
        {
            // Resizing before taking Data matters: the array reference is read after the resize,
            // so the loaders always index a buffer of exactly Width * Height elements.
            matrix.Resize(context.Width, context.Height);
            return matrix.Data;
        }

        /// <summary>
        /// Reads the next byte of pixel data from the stream.
        /// </summary>
        /// <param name="stream">Source stream.</param>
        /// <returns>The byte value.</returns>
        private static int ReadPixelByte(Stream stream)
        {
            // Stream.ReadByte reports end of stream as -1 rather than throwing, so a short file
            // would otherwise decode as palette index -1 or as a shifted -1.
            int value = stream.ReadByte();
            if (value < 0)
            {
                throw new InvalidDataException("Unexpected end of stream.");
            }

            return value;
        }

        /// <summary>
        /// Gets the palette color with the specified index.
        /// </summary>
        /// <param name="palette">Color table.</param>
        /// <param name="index">Index of the color.</param>
        /// <returns>Palette color.</returns>
        private static Color24 GetPaletteColor(Color24[] palette, int index)
        {
            // The unsigned cast folds a negative index and one past the end into a single
            // comparison. An index of -1 becomes 0xFFFFFFFF, which is never below a palette
            // length.
            if ((uint) index >= (uint) palette.Length)
            {
                // A file can declare fewer colours than its pixel bits can address, for example 16
                // entries with an 8-bit index of 200. This turns that case into a data error
                // instead of an IndexOutOfRangeException.
                throw new InvalidDataException("Palette index is out of range.");
            }

            return palette[index];
        }

        /// <summary>
        /// Loads the color table into a memory.
        /// </summary>
        /// <param name="br">A binary reader.</param>
        /// <param name="recordsCount">A count of records in the color table.</param>
        /// <returns>Color table.</returns>
        protected override Color24[] LoadPalette(System.IO.BinaryReader br, int recordsCount)
        {
            // Создаем массив для цветовой таблицы.
            var colors = new Color24[recordsCount];

            // Считываем образцы цвета.
            for (int i = 0; i < recordsCount; i++)
            {
                // Each colour table entry is four bytes, read as one little-endian UInt32. The
                // Color24 constructor takes the colour from that packed value, so the fourth byte
                // is consumed here and never reaches the matrix.
                colors[i] = new Color24(br.ReadUInt32());
            }

            // Возвращаем цветовую таблицу.
            return colors;
        }

        /// <inheritdoc/>
        protected override void Load1bppIndexed(ColorMatrix matrix, Stream stream, BmpFormatReaderContext context, Color24[] palette)
        {
            // The palette is checked up front because the loops below would otherwise fail on the
            // first pixel with a NullReferenceException, partway through reading the stream.
            if (palette is null)
            {
                throw new ArgumentNullException(nameof(palette));
            }

            // Выделяем память под матрицу.
            var array = AllocateMemory(matrix, context);

            // Сохраняем необходимые параметры.
            int alignBytes = context.AlignBytes;
            // Width is a count of pixels, not bytes. Row starts below step through the flat array
            // in multiples of it.
            int width      = context.Width;

            // Загружаем данные.
            if (alignBytes == 0)
            {
                // When this flag is set, the first row in the stream is stored in the last matrix
                // row and later rows move upward. rowEnd starts at Length - Width and goes down to
                // 0.
                if (context.IsUpsideDown)
                {
                    // Загружаем данные изображения прямо.
                    for (int rowEnd = array.Length - width; rowEnd >= 0; rowEnd -= width)
                    {
                        // Загружаем строку.
                        for (int i = rowEnd, iEnd = i + width, j = -1, value = 0; i < iEnd; i++)
                        {
                            // A bit counter of -1 means the current byte is used up. Resetting it
                            // per row makes every row start on a fresh byte, so for width 10 a row
                            // takes 2 bytes and its last 6 bits are dropped.
                            if (j == -1)
                            {
                                j     = 7;
                                // Bits are taken from the most significant end first, so pixel 0
                                // of a byte is bit 7. A byte of 0x80 gives indices
                                // 1,0,0,0,0,0,0,0.
                                value = ReadPixelByte(stream);
                            }

                            // The mask keeps the index at 0 or 1, so only a palette shorter than
                            // two entries can fail the range check.
                            array[i] = GetPaletteColor(palette, (value >> j--) & 1);
                        }
                    }
                }
                else
                {
                    // Загружаем данные изображения в обратном порядке.
                    for (int i = 0, j = -1, value = 0; i < array.Length; i++)
                    {
                        // This branch walks the whole array as one run, but every row still starts
                        // on a fresh byte, so unused trailing bits of a row are dropped.
                        if (j == -1 || i % width == 0)
                        {
                            j     = 7;
                            value = ReadPixelByte(stream);
                        }

                        // The array is filled in stream order from index 0, so the first row read
                        // becomes matrix row 0.
                        array[i] = GetPaletteColor(palette, (value >> j--) & 1);
                    }
                }
            }
            else
            {
                // Same bit unpacking as above, but each row is followed by AlignBytes of padding
                // that must be skipped before the next row's first byte.
                if (context.IsUpsideDown)
                {
                    // Загружаем данные изображения прямо.
                    for (int rowEnd = array.Length - width; rowEnd >= 0; rowEnd -= width)
                    {
                        // Загружаем строку.
                        for (int i = rowEnd, iEnd = i + width, j = -1, value = 0; i < iEnd; i++)
                        {
                            if (j == -1)
                            {
                                j     = 7;
                                // A new byte is read at the start of every row, because the
                                // counter is declared inside the row loop. A partly used byte at
                                // the end of a row is therefore never carried over.
                                value = ReadPixelByte(stream);
                            }

                            // The padding must be skipped after the row's pixels and before the
                            // next row starts. Otherwise the padding bytes would be decoded as
                            // pixels of the next row.
                            array[i] = GetPaletteColor(palette, (value >> j--) & 1);
                        }

                        // Пропускаем байты выравнивания.
                        SkipBytes(stream, alignBytes);
                    }
                }
                else
                {
                    // Загружаем данные изображения в обратном порядке.
                    for (int rowEnd = 0, value = 0; rowEnd < array.Length; rowEnd += width)
                    {
                        // Загружаем строку.
                        for (int i = rowEnd, iEnd = i + width, k = -1; i < iEnd; i++)
                        {
                            // The byte value is declared in the outer loop, but the counter k is
                            // reset per row. The first pixel of each row always triggers a fresh
                            // read, so the stale value is never used.
                            if (k == -1)
                            {
                                k     = 7;
                                value = ReadPixelByte(stream);
                            }

                            // Bit order is the same as the other branches: bit 7 is the leftmost
                            // pixel of each byte.
                            array[i] = GetPaletteColor(palette, (value >> k--) & 1);
                        }

                        // Пропускаем байты выравнивания.
                        SkipBytes(stream, alignBytes);
                    }
                }
            }
        }

        /// <inheritdoc/>
        protected override void Load4bppIndexed(ColorMatrix matrix, Stream stream, BmpFormatReaderContext context, Color24[] palette)
        {
            // Checked before allocation so a missing palette fails without resizing the target
            // matrix.
            if (palette is null)
            {
                throw new ArgumentNullException(nameof(palette));
            }

            // Выделяем память под матрицу.
            var array = AllocateMemory(matrix, context);

            // Сохраняем необходимые параметры.
            int alignBytes = context.AlignBytes;
            // Two pixels share a byte here, so row length in bytes is (Width + 1) / 2, before
            // padding.
            int width      = context.Width;

            // Загружаем данные.
            if (alignBytes == 0)
            {
                // Rows are placed from the bottom of the matrix upward, as in the 1-bit loader.
                if (context.IsUpsideDown)
                {
                    // Загружаем данные изображения прямо.
                    for (int rowEnd = array.Length - width; rowEnd >= 0; rowEnd -= width)
                    {
                        // Загружаем строку.
                        if (width % 2 == 0)
                        {
                            // Линия имеет четное количество пискелов.
                            for (int i = rowEnd, iEnd = i + width, value; i != iEnd;)
                            {
                                // Читаем первый пиксел.
                                value    = ReadPixelByte(stream);
                                // The high nibble is the left pixel. Byte 0x3A gives index 3 and
                                // then index 10.
                                array[i++] = GetPaletteColor(palette, value >> 4);

                                // Читаем второй пиксел.
                                array[i++] = GetPaletteColor(palette, value & 0x0f);
                            }
                        }
                        else
                        {
                            // Линия имеет нечетное количество элементов.
                            for (int i = rowEnd, iEnd = i + width - 1, value; i != iEnd;)
                            {
                                // Читаем первый пиксел.
                                value      = ReadPixelByte(stream);
                                // An odd width leaves one pixel in a final byte. The loop stops
                                // one short so it never reads a nibble pair past the row end. For
                                // width 5 it covers indices 0 to 3.
                                array[i++] = GetPaletteColor(palette, value >> 4);

                                // Читаем второй пиксел.
                                array[i++] = GetPaletteColor(palette, value & 0x0f);
                            }

                            // Загружаем последний пиксел.
                            array[rowEnd + width - 1] = GetPaletteColor(palette, ReadPixelByte(stream) >> 4);
                        }
                    }
                }
                else
                {
                    // Загружаем данные изображения в обратном порядке.
                    if (width % 2 == 0)
                    {
                        // Количество элементов матрицы четное.
                        for (int i = 0, value; i < array.Length;)
                        {
                            // Читаем первый пиксел.
                            value    = ReadPixelByte(stream);
                            // With no padding and bottom-to-top order, the whole image is treated
                            // as one nibble stream. An even total never needs the half-byte tail.
                            array[i++] = GetPaletteColor(palette, value >> 4);

                            // Читаем второй пиксел.
                            array[i++] = GetPaletteColor(palette, value & 0x0f);
                        }
                    }
                    else
                    {
                        // Линия имеет нечетное количество элементов.
                        for (int rowEnd = 0, value; rowEnd < array.Length; rowEnd += width)
                        {
                            int lastIndex = rowEnd + width - 1;
                            // An odd width means the last byte of each row holds only one used
                            // pixel, in its high nibble. Its low nibble is discarded.
                            for (int i = rowEnd; i < lastIndex;)
                            {
                                // Читаем первый пиксел.
                                value    = ReadPixelByte(stream);
                                array[i++] = GetPaletteColor(palette, value >> 4);

                                // Читаем второй пиксел.
                                array[i++] = GetPaletteColor(palette, value & 0x0f);
                            }

                            // Загружаем последний элемент.
                            array[lastIndex] = GetPaletteColor(palette, ReadPixelByte(stream) >> 4);
                        }
                    }
                }
            }
            else
            {
                // Same nibble layout as above, with padding skipped after each row.
                if (context.IsUpsideDown)
                {
                    // Загружаем данные изображения прямо.
                    int value;
                    // value is declared outside the loop only to be reused. Every row reads its
                    // own bytes, so no nibble is carried between rows.
                    for (int rowEnd = array.Length - width; rowEnd >= 0; rowEnd -= width)
                    {
                        // Загружаем строку.
                        if (width % 2 == 0)
                        {
                            // Линия имеет четное количество пискелов.
                            for (int i = rowEnd, iEnd = i + width; i != iEnd;)
                            {
                                // Читаем первый пиксел.
                                value      = ReadPixelByte(stream);
                                // For even widths each row uses Width / 2 whole bytes. For width 6
                                // that is 3 bytes, followed by the padding.
                                array[i++] = GetPaletteColor(palette, value >> 4);

                                // Читаем второй пиксел.
                                array[i++] = GetPaletteColor(palette, value & 0x0f);
                            }
                        }
                        else
                        {
                            // Линия имеет нечетное количество элементов.
                            for (int i = rowEnd, iEnd = i + width - 1; i != iEnd;)
                            {
                                // Читаем первый пиксел.
                                value      = ReadPixelByte(stream);
                                // For odd widths the pair loop covers Width - 1 pixels, and one
                                // extra byte supplies the last pixel's high nibble. Width 5 uses 3
                                // bytes per row.
                                array[i++] = GetPaletteColor(palette, value >> 4);

                                // Читаем второй пиксел.
                                array[i++] = GetPaletteColor(palette, value & 0x0f);
                            }

                            // Загружаем последний пиксел.
                            array[rowEnd + width - 1] = GetPaletteColor(palette, ReadPixelByte(stream) >> 4);
                        }

                        // Пропускаем байты выравнивания.
                        SkipBytes(stream, alignBytes);
                    }
                }
                else
                {
                    // Загружаем данные изображения в обратном порядке.
                    for (int rowEnd = 0, value; rowEnd < array.Length; rowEnd += width)
                    {
                        // Загружаем строку.
                        if (width % 2 == 0)
                        {
                            // Линия имеет четное количество пискелов.
                            for (int i = rowEnd, iEnd = i + width; i != iEnd;)
                            {
                                // Читаем первый пиксел.
                                value      = ReadPixelByte(stream);
                                // Rows here go top to bottom: rowEnd starts at 0 and advances by
                                // Width.
                                array[i++] = GetPaletteColor(palette, value >> 4);

                                // Читаем второй пиксел.
                                array[i++] = GetPaletteColor(palette, value & 0x0f);
                            }
                        }
                        else
                        {
                            // Линия имеет нечетное количество элементов.
                            for (int i = rowEnd, iEnd = i + width - 1; i != iEnd;)
                            {
                                // Читаем первый пиксел.
                                value      = ReadPixelByte(stream);
                                // The odd-width tail is handled the same way as in the bottom-up
                                // branch.
                                array[i++] = GetPaletteColor(palette, value >> 4);

                                // Читаем второй пиксел.
                                array[i++] = GetPaletteColor(palette, value & 0x0f);
                            }

                            // Загружаем последний пиксел.
                            array[rowEnd + width - 1] = GetPaletteColor(palette, ReadPixelByte(stream) >> 4);
                        }

                        // Пропускаем байты выравнивания.
                        SkipBytes(stream, alignBytes);
                    }
                }
            }
        }

        /// <inheritdoc/>
        protected override void Load8bppIndexed(ColorMatrix matrix, Stream stream, BmpFormatReaderContext context, Color24[] palette)
        {
            // An 8-bit index can reach 255, so a shorter palette is rejected pixel by pixel in
            // GetPaletteColor, not checked here.
            if (palette is null)
            {
                throw new ArgumentNullException(nameof(palette));
            }

            // Выделяем память под матрицу.
            var array = AllocateMemory(matrix, context);

            // Сохраняем необходимые параметры.
            int alignBytes = context.AlignBytes;
            // One byte per pixel, so row bytes equal Width before padding.
            int width      = context.Width;

            // Считываем данные.
            if (alignBytes == 0)
            {
                // With no padding, rows differ only in where they land: the bottom-up branch still
                // needs the row loop to reverse row order.
                if (context.IsUpsideDown)
                {
                    // Загружаем данные изображения прямо.
                    for (int rowEnd = array.Length - width; rowEnd >= 0; rowEnd -= width)
                    {
                        // Загружаем строку.
                        for (int i = rowEnd, iEnd = i + width; i != iEnd;)
                        {
                            // Сохраняем цвет в матрице.
                            array[i++] = GetPaletteColor(palette, ReadPixelByte(stream));
                        }
                    }
                }
                else
                {
                    // Загружаем данные изображения в обратном порядке.
                    for (int i = 0; i < array.Length;)
                    {
                        // Сохраняем цвет в матрице.
                        array[i++] = GetPaletteColor(palette, ReadPixelByte(stream));
                    }
                }
            }
            else
            {
                // The padded paths must run row by row so SkipBytes can run between rows.
                if (context.IsUpsideDown)
                {
                    // Загружаем данные изображения прямо.
                    for (int rowEnd = array.Length - width; rowEnd >= 0; rowEnd -= width)
                    {
                        // Загружаем строку.
                        for (int i = rowEnd, iEnd = i + width; i != iEnd;)
                        {
                            // Сохраняем цвет в матрице.
                            array[i++] = GetPaletteColor(palette, ReadPixelByte(stream));
                        }

                        // Пропускаем байты выравнивания.
                        SkipBytes(stream, alignBytes);
                    }
                }
                else
                {
                    // Загружаем данные изображения в обратном порядке.
                    for (int rowEnd = 0; rowEnd < array.Length; rowEnd += width)
                    {
                        // Загружаем строку.
                        for (int i = rowEnd, iEnd = i + width; i != iEnd;)
                        {
                            // Сохраняем цвет в матрице.
                            array[i++] = GetPaletteColor(palette, ReadPixelByte(stream));
                        }

                        // Пропускаем байты выравнивания.
                        SkipBytes(stream, alignBytes);
                    }
                }
            }
        }

        /// <inheritdoc/>
        protected override void Load16bpp555(ColorMatrix matrix, Stream stream, BmpFormatReaderContext context)
        {
            // Выделяем память под матрицу.
            var array = AllocateMemory(matrix, context);

            // Сохраняем необходимые параметры.
            int alignBytes = context.AlignBytes;
            // Each pixel is one little-endian 16-bit word. BinaryReader.ReadUInt16 reads low byte
            // first and throws EndOfStreamException on a short stream.
            int width      = context.Width;

            // Создаем объект доступа двоичному потоку данных.
            using (var br = new BinaryReader(stream, Encoding.UTF8, true))
            {
                // Считываем данные.
                if (alignBytes == 0)
                {
                    // The reader is opened with leaveOpen set to true, so disposing it leaves the
                    // caller's stream open for any data after the pixels.
                    if (context.IsUpsideDown)
                    {
                        // Загружаем данные изображения прямо.
                        for (int rowEnd = array.Length - width, rowNext; rowEnd >= 0; rowEnd = rowNext)
                        {
                            // Загружаем строку.
                            for (int i = rowEnd, iEnd = i + width; i != iEnd;)
                            {
                                // Декодируем двоичное значение.
                                ushort value = br.ReadUInt16();

                                // Считываем цвет.
                                byte r = (byte) ((value & 0b0111_1100_0000_0000) >>> 10);
                                // In 555 layout bit 15 is unused and each channel is 5 bits. The
                                // values are scaled from 0..31 to 0..255, so word 0x7FFF gives
                                // (255, 255, 255).
                                byte g = (byte) ((value & 0b0000_0011_1110_0000) >>> 5);
                                byte b = (byte) ((value & 0b0000_0000_0001_1111) >>> 0);

                                // Сохраняем цвет в матрице.
                                array[i++] = new Color24(PixelColorUtils.Expand5(r), PixelColorUtils.Expand5(g), PixelColorUtils.Expand5(b));
                            }

                            // Вычисляем адрес следующей строки.
                            rowNext = rowEnd - width;
                        }
                    }
                    else
                    {
                        // Загружаем данные изображения в обратном порядке.
                        for (int rowEnd = 0; rowEnd < array.Length; rowEnd += width)
                        {
                            // Загружаем строку.
                            for (int i = rowEnd, iEnd = i + width; i != iEnd;)
                            {
                                // Декодируем двоичное значение.
                                ushort value = br.ReadUInt16();

                                // Считываем цвет.
                                byte r = (byte) ((value & 0b0111_1100_0000_0000) >>> 10);
                                byte g = (byte) ((value & 0b0000_0011_1110_0000) >>> 5);
                                byte b = (byte) ((value & 0b0000_0000_0001_1111) >>> 0);

                                // Сохраняем цвет в матрице.
                                array[i++] = new Color24(PixelColorUtils.Expand5(r), PixelColorUtils.Expand5(g), PixelColorUtils.Expand5(b));
                            }
                        }
                    }
                }
                else
                {
                    // SkipBytes writes straight to the stream, not through br. Reading through br
                    // and the stream in turn keeps positions in step, because ReadUInt16 reads
                    // only the bytes it needs.
                    if (context.IsUpsideDown)
                    {
                        // Загружаем данные изображения прямо.
                        for (int rowEnd = array.Length - width, rowNext; rowEnd >= 0; rowEnd = rowNext)
                        {
                            // Загружаем строку.
                            for (int i = rowEnd, iEnd = i + width; i != iEnd;)
                            {
                                // Декодируем двоичное значение.
                                ushort value = br.ReadUInt16();

                                // Считываем цвет.
                                byte r = (byte) ((value & 0b0111_1100_0000_0000) >>> 10);
                                // Green occupies bits 5 to 9. Word 0x03E0 gives (0, 255, 0).
                                byte g = (byte) ((value & 0b0000_0011_1110_0000) >>> 5);
                                byte b = (byte) ((value & 0b0000_0000_0001_1111) >>> 0);

                                // Сохраняем цвет в матрице.
                                array[i++] = new Color24(PixelColorUtils.Expand5(r), PixelColorUtils.Expand5(g), PixelColorUtils.Expand5(b));
                            }

                            // Вычисляем адрес следующей строки.
                            rowNext = rowEnd - width;

                            // Пропускаем байты выравнивания.
                            SkipBytes(stream, alignBytes);
                        }
                    }
                    else
                    {
                        // Загружаем данные изображения в обратном порядке.
                        for (int rowEnd = 0; rowEnd < array.Length; rowEnd += width)
                        {
                            // Загружаем строку.
                            for (int i = rowEnd, iEnd = i + width; i != iEnd;)
                            {
                                // Декодируем двоичное значение.
                                ushort value = br.ReadUInt16();

                                // Считываем цвет.
                                byte r = (byte) ((value & 0b0111_1100_0000_0000) >>> 10);
                                byte g = (byte) ((value & 0b0000_0011_1110_0000) >>> 5);
                                byte b = (byte) ((value & 0b0000_0000_0001_1111) >>> 0);

                                // Сохраняем цвет в матрице.
                                array[i++] = new Color24(PixelColorUtils.Expand5(r), PixelColorUtils.Expand5(g), PixelColorUtils.Expand5(b));
                            }

                            // Пропускаем байты выравнивания.
                            SkipBytes(stream, alignBytes);
                        }
                    }
                }
            }
        }

        /// <inheritdoc/>
        protected override void Load16bpp565(ColorMatrix matrix, Stream stream, BmpFormatReaderContext context)
        {
            // Выделяем память под матрицу.
            var array = AllocateMemory(matrix, context);

            // Сохраняем необходимые параметры.
            int alignBytes = context.AlignBytes;
            int width      = context.Width;

            // Создаем объект доступа двоичному потоку данных.
            using (var br = new BinaryReader(stream, Encoding.UTF8, true))
            {
                // Считываем данные.
                if (alignBytes == 0)
                {
                    // 565 layout gives green one extra bit taken from the top bit, so the red mask
                    // starts at bit 15.
                    if (context.IsUpsideDown)
                    {
                        // Загружаем данные изображения прямо.
                        for (int rowEnd = array.Length - width, rowNext; rowEnd >= 0; rowEnd = rowNext)
                        {
                            // Загружаем строку.
                            for (int i = rowEnd, iEnd = i + width; i != iEnd;)
                            {
                                // Декодируем двоичное значение.
                                ushort value = br.ReadUInt16();

                                // Считываем цвет.
                                byte r = (byte) ((value & 0b1111_1000_0000_0000) >>> 11);
                                // Red spans 0 to 31, green 0 to 63 and blue 0 to 31, all scaled to
                                // 0..255. Word 0xFFFF gives (255, 255, 255).
                                byte g = (byte) ((value & 0b0000_0111_1110_0000) >>> 5);
                                byte b = (byte) ((value & 0b0000_0000_0001_1111) >>> 0);

                                // Сохраняем цвет в матрице.
                                array[i++] = new Color24(PixelColorUtils.Expand5(r), PixelColorUtils.Expand6(g), PixelColorUtils.Expand5(b));
                            }

                            // Вычисляем адрес следующей строки.
                            rowNext = rowEnd - width;
                        }
                    }
                    else
                    {
                        // Загружаем данные изображения в обратном порядке.
                        for (int rowEnd = 0; rowEnd < array.Length; rowEnd += width)
                        {
                            // Загружаем строку.
                            for (int i = rowEnd, iEnd = i + width; i != iEnd;)
                            {
                                // Декодируем двоичное значение.
                                ushort value = br.ReadUInt16();

                                // Считываем цвет.
                                byte r = (byte) ((value & 0b1111_1000_0000_0000) >>> 11);
                                byte g = (byte) ((value & 0b0000_0111_1110_0000) >>> 5);
                                byte b = (byte) ((value & 0b0000_0000_0001_1111) >>> 0);

                                // Сохраняем цвет в матрице.
                                array[i++] = new Color24(PixelColorUtils.Expand5(r), PixelColorUtils.Expand6(g), PixelColorUtils.Expand5(b));
                            }
                        }
                    }
                }
                else
                {
                    // Row handling matches the 555 loader; only the masks and shifts differ.
                    if (context.IsUpsideDown)
                    {
                        // Загружаем данные изображения прямо.
                        for (int rowEnd = array.Length - width, rowNext; rowEnd >= 0; rowEnd = rowNext)
                        {
                            // Загружаем строку.
                            for (int i = rowEnd, iEnd = i + width; i != iEnd;)
                            {
                                // Декодируем двоичное значение.
                                ushort value = br.ReadUInt16();

                                // Считываем цвет.
                                byte r = (byte) ((value & 0b1111_1000_0000_0000) >>> 11);
                                byte g = (byte) ((value & 0b0000_0111_1110_0000) >>> 5);
                                byte b = (byte) ((value & 0b0000_0000_0001_1111) >>> 0);

                                // Сохраняем цвет в матрице.
                                array[i++] = new Color24(PixelColorUtils.Expand5(r), PixelColorUtils.Expand6(g), PixelColorUtils.Expand5(b));
                            }

                            // Вычисляем адрес следующей строки.
                            rowNext = rowEnd - width;

                            // Пропускаем байты выравнивания.
                            SkipBytes(stream, alignBytes);
                        }
                    }
                    else
                    {
                        // Загружаем данные изображения в обратном порядке.
                        for (int rowEnd = 0; rowEnd < array.Length; rowEnd += width)
                        {
                            // Загружаем строку.
                            for (int i = rowEnd, iEnd = i + width; i != iEnd;)
                            {
                                // Декодируем двоичное значение.
                                ushort value = br.ReadUInt16();

                                // Считываем цвет.
                                byte r = (byte) ((value & 0b1111_1000_0000_0000) >>> 11);
                                byte g = (byte) ((value & 0b0000_0111_1110_0000) >>> 5);
                                byte b = (byte) ((value & 0b0000_0000_0001_1111) >>> 0);

                                // Сохраняем цвет в матрице.
                                array[i++] = new Color24(PixelColorUtils.Expand5(r), PixelColorUtils.Expand6(g), PixelColorUtils.Expand5(b));
                            }

                            // Пропускаем байты выравнивания.
                            SkipBytes(stream, alignBytes);
                        }
                    }
                }
            }
        }

        /// <inheritdoc/>
        protected override void Load24bpp(ColorMatrix matrix, Stream stream, BmpFormatReaderContext context)
        {
            // Выделяем память под матрицу.
            var array = AllocateMemory(matrix, context);

            // Сохраняем необходимые параметры.
            int alignBytes = context.AlignBytes;
            // A 24-bit row is Width * 3 bytes, so padding is nonzero whenever that is not a
            // multiple of 4. Width 5 gives 15 bytes and 1 padding byte.
            int width      = context.Width;

            // Выделяю память под цвет.
            var buffer = new byte[3];

            // Считываем данные.
            if (alignBytes == 0)
            {
                // One 3-byte buffer is reused for every pixel, which avoids an allocation per
                // pixel.
                if (context.IsUpsideDown)
                {
                    // Загружаем данные изображения прямо.
                    for (int rowEnd = array.Length - width, rowNext; rowEnd >= 0; rowEnd = rowNext)
                    {
                        // Загружаем строку.
                        for (int i = rowEnd, iEnd = i + width; i != iEnd;)
                        {
                            // Считываем цвет.
                            if (stream.FillBuffer(buffer) < buffer.Length)
                            {
                                // FillBuffer returns fewer bytes than requested at end of stream;
                                // a partial pixel is treated as corrupt data.
                                throw new InvalidDataException("Unexpected end of stream.");
                            }

                            // Сохраняем цвет в матрице.
                            array[i++] = new Color24(buffer[2], buffer[1], buffer[0]);
                        }

                        // Вычисляем адрес следующей строки.
                        rowNext = rowEnd - width;
                    }
                }
                else
                {
                    // Загружаем данные изображения в обратном порядке.
                    for (int rowEnd = 0; rowEnd < array.Length; rowEnd += width)
                    {
                        // Загружаем строку.
                        for (int i = rowEnd, iEnd = i + width; i != iEnd;)
                        {
                            // Считываем цвет.
                            if (stream.FillBuffer(buffer) < buffer.Length)
                            {
                                // Bytes arrive in blue, green, red order, so the buffer is
                                // reversed into the Color24 constructor's (r, g, b) order.
                                throw new InvalidDataException("Unexpected end of stream.");
                            }

                            // Сохраняем цвет в матрице.
                            array[i++] = new Color24(buffer[2], buffer[1], buffer[0]);
                        }
                    }
                }
            }
            else
            {
                // Padding is skipped after each row, and after the last row as well.
                if (context.IsUpsideDown)
                {
                    // Загружаем данные изображения прямо.
                    for (int rowEnd = array.Length - width, rowNext; rowEnd >= 0; rowEnd = rowNext)
                    {
                        // Загружаем строку.
                        for (int i = rowEnd, iEnd = i + width; i != iEnd;)
                        {
                            // Считываем цвет.
                            if (stream.FillBuffer(buffer) < buffer.Length)
                            {
                                // Same end-of-stream check as the unpadded path.
                                throw new InvalidDataException("Unexpected end of stream.");
                            }

                            // Сохраняем цвет в матрице.
                            array[i++] = new Color24(buffer[2], buffer[1], buffer[0]);
                        }

                        // Вычисляем адрес следующей строки.
                        rowNext = rowEnd - width;

                        // Пропускаем байты выравнивания.
                        SkipBytes(stream, alignBytes);
                    }
                }
                else
                {
                    // Загружаем данные изображения в обратном порядке.
                    for (int rowEnd = 0; rowEnd < array.Length; rowEnd += width)
                    {
                        // Загружаем строку.
                        for (int i = rowEnd, iEnd = i + width; i != iEnd;)
                        {
                            // Считываем цвет.
                            if (stream.FillBuffer(buffer) < buffer.Length)
                            {
                                // Same end-of-stream check as the bottom-up path.
                                throw new InvalidDataException("Unexpected end of stream.");
                            }

                            // Сохраняем цвет в матрице.
                            array[i++] = new Color24(buffer[2], buffer[1], buffer[0]);
                        }

                        // Пропускаем байты выравнивания.
                        SkipBytes(stream, alignBytes);
                    }
                }
            }
        }

        /// <inheritdoc/>
        protected override void Load32bpp(ColorMatrix matrix, Stream stream, BmpFormatReaderContext context)
        {
            // Выделяем память под матрицу.
            var array = AllocateMemory(matrix, context);

            // Сохраняем необходимые параметры.
            int width = context.Width;

            // Создаем объект доступа двоичному потоку данных.
            using (var br = new BinaryReader(stream, Encoding.UTF8, true))
            {
                // Считываем данные.
                if (context.IsUpsideDown)
                {
                    // Загружаем данные изображения прямо.
                    for (int rowEnd = array.Length - width, rowNext; rowEnd >= 0; rowEnd = rowNext)
                    {
                        // Загружаем строку.
                        for (int i = rowEnd, iEnd = i + width; i != iEnd;)
                        {
                            // Декодируем двоичное значение.
                            array[i++] = new Color24(br.ReadUInt32());
                        }

                        // Вычисляем адрес следующей строки.
                        rowNext = rowEnd - width;
                    }
                }
                else
                {
                    // Загружаем данные изображения в обратном порядке.
                    for (int rowEnd = 0; rowEnd < array.Length; rowEnd += width)
                    {
                        // Загружаем строку.
                        for (int i = rowEnd, iEnd = i + width; i != iEnd;)
                        {
                            // Декодируем двоичное значение.
                            array[i++] = new Color24(br.ReadUInt32());
                        }
                    }
                }
            }
        }
    }
}
