using System;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Primitives;

namespace Dalledor.IPL.Primitives
{
    /// <summary>
    /// Represents a matrix of binary data.
    /// </summary>
    public class BinaryMask : ICloneable
    {
        /// <summary>
        /// Packed pixels: each word holds sizeof(ulong) = 8 pixels in its low bits, and rows start
        /// on a word boundary.
        /// </summary>
        private ulong[] _data;
        private int _rowSize;

        /// <summary>
        /// Initializes a new instance of the <see cref="BinaryMask"/> class.
        /// </summary>
        public BinaryMask()
        {
            // Width, Height and _rowSize stay zero, so IsEmpty is true and the loops do nothing.
            _data = Preallocated<ulong>.EmptyArray;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BinaryMask"/> class.
        /// </summary>
        /// <param name="width">The width of the matrix.</param>
        /// <param name="height">The height of the matrix.</param>
        public BinaryMask(int width, int height)
        {
            Verify.Argument.IsNotNegative(width, nameof(width));
            Verify.Argument.IsNotNegative(height, nameof(height));

            Width = width;
            Height = height;
            // Rounds up to whole words, for example width 20 gives (20 + 7) / 8 = 3 words per row.
            _rowSize = (width + sizeof(ulong) - 1) / sizeof(ulong);
            _data = new ulong[_rowSize * height];
        }

        /// <summary>
        /// Takes ownership of data without copying; Clone passes in a fresh copy.
        /// </summary>
        private BinaryMask(int width, int height, ulong[] data)
        {
            Width = width;
            Height = height;
            _rowSize = (width + sizeof(ulong) - 1) / sizeof(ulong);
            _data = data;
        }

        /// <summary>
        /// Gets the internal data. Do not mutate values in it.
        /// </summary>
        public ulong[] Data => _data;

        /// <summary>
        /// Changes dimensions of the matrix.
        /// </summary>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="width"/> or <paramref name="height"/> are less then zero.</exception>
        public void Resize(int width, int height)
        {
            Verify.Argument.IsNotNegative(width, nameof(width));
            Verify.Argument.IsNotNegative(height, nameof(height));

            // When the size is unchanged, data and contents are kept as they are.
            if (width != Width || height != Height)
            {
                Width = width;
                Height = height;
                _rowSize = (width + sizeof(ulong) - 1) / sizeof(ulong);
                int newLength = _rowSize * height;
                // When the word count is unchanged, the old buffer is reused and its bits are not
                // cleared, so callers may see stale pixels.
                if (_data.Length != newLength)
                {
                    _data = new ulong[newLength];
                }
            }
        }

        /// <summary>
        /// Gets the width of the matrix.
        /// </summary>
        public int Width { get; private set; }

        /// <summary>
        /// Gets the height of the matrix.
        /// </summary>
        public int Height { get; private set; }

        /// <summary>
        /// Gets the <see cref="BinaryMask"/> dimension.
        /// </summary>
        public Size Size => new Size(Width, Height);

        /// <summary>
        /// Returns true if width or height equals zero.
        /// </summary>
        public bool IsEmpty => Width == 0 || Height == 0;

        /// <summary>
        /// Gets the row compasity of the data.
        /// </summary>
        public int RowSize => _rowSize;

        /// <summary>
        /// Gets a number of elements per row of the data.
        /// </summary>
        public int Stride => _rowSize * sizeof(ulong);

        /// <summary>
        /// Gets or sets the value at a <paramref name="x"/>, <paramref name="y"/> location in the matrix.
        /// </summary>
        /// <param name="x">X.</param>
        /// <param name="y">Y.</param>
        public bool this[int x, int y]
        {
            // No bounds check on x; an x past Width but inside the row's last word reads padding
            // bits.
            get
            {
                int idx = _rowSize * y + (x / sizeof(ulong));
                // The bit index is x % 8, for example x = 11 maps to word 1, bit 3.
                ulong mask = (ulong)1 << (x % sizeof(ulong));
                return (_data[idx] & mask) != 0;
            }
            set
            {
                int idx = _rowSize * y + (x / sizeof(ulong));
                ulong mask = (ulong)1 << (x % sizeof(ulong));
                if (value)
                {
                    _data[idx] |= mask;
                }
                else
                {
                    _data[idx] &= ~mask;
                }
            }
        }

        /// <summary>
        /// Inverts any set bits to clear, and clear bits to set.
        /// </summary>
        public void Invert()
        {
            // The pixels used in the last word of each row, for example width 20 gives 4.
            int w = Width % sizeof(ulong);
            if (w == 0)
            {
                // Rows fill whole words, so every word can be inverted.
                for (int i = 0; i < _data.Length; i++)
                {
                    _data[i] = ~_data[i];
                }
            }
            else
            {
                int idx = 0;
                // Low w bits set; padding bits stay clear after inversion so bounds and copies
                // ignore them.
                ulong mask = ((ulong)1 << w) - 1;
                for (int k = 0; k < Height; k++)
                {
                    // Inverts every word but the last one in the row; the last word is handled
                    // below with the mask.
                    for (int i = 0; i < RowSize - 1; i++)
                    {
                        _data[idx] = ~_data[idx];
                        idx++;
                    }

                    _data[idx] = ~_data[idx] & mask;
                    idx++;
                }
            }
        }

        /// <summary>
        /// Fills the whole matrix with the specified value.
        /// </summary>
        public void Fill(bool value)
        {
            if (value)
            {
                // Same padding rule as Invert: the bits past Width in the last word stay clear.
                int w = Width % sizeof(ulong);
                if (w == 0)
                {
                    for (int i = 0; i < _data.Length; i++)
                    {
                        _data[i] = ulong.MaxValue;
                    }
                }
                else
                {
                    int idx = 0;
                    ulong mask = ((ulong)1 << w) - 1;
                    for (int k = 0; k < Height; k++)
                    {
                        for (int i = 0; i < RowSize - 1; i++)
                        {
                            _data[idx] = ulong.MaxValue;
                            idx++;
                        }

                        _data[idx] = mask;
                        idx++;
                    }
                }
            }
            else
            {
                for (int i = 0; i < _data.Length; i++)
                {
                    _data[i] = 0;
                }
            }
        }

        /// <summary>
        /// Reset matrix data.
        /// </summary>
        public void Clear()
        {
            Fill(false);
        }

        /// <summary>
        /// Converts matrix data of <see cref="bool"/> type to <see cref="byte"/> format.
        /// </summary>
        public void CopyTo<T>(BaseMatrix<T> matrix, T @false, T @true) where T : unmanaged
        {
            Verify.Argument.IsNotNull(matrix, nameof(matrix));

            matrix.Resize(Width, Height);

            T[] trgt = matrix.Data;
            int trgtIdx = 0;
            int srcIdx = 0;
            for (int k = 0; k < Height; k++)
            {
                int idx = srcIdx;
                int i = 0;
                ulong mask = 0;
                for (int x = 0; x < Width; x++)
                {
                    // Loads the next word every 8 pixels and otherwise shifts the current one down
                    // a bit.
                    if (i == 0)
                    {
                        mask = _data[idx];
                        idx++;
                    }
                    else
                    {
                        mask >>= 1;
                    }

                    i = (i + 1) % sizeof(ulong);

                    trgt[trgtIdx] = (mask & 1) == 1 ? @true : @false;
                    trgtIdx++;
                }
                // Moves to the start of the next row, since rows are padded to RowSize words.
                srcIdx += RowSize;
            }
        }

        /// <summary>
        /// Создает копию данной матрицы.
        /// </summary>
        public BinaryMask Clone() => new BinaryMask(Width, Height, (ulong[])_data.Clone());

        /// <summary>
        /// Создает копию данной матрицы.
        /// </summary>
        object ICloneable.Clone() => Clone();
    }
}
