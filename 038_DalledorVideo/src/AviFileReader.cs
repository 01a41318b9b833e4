/*
 * Reads the frames of an AVI file into image matrices and also exposes them as a sequence.
 * AviFileReader owns an AviFileReaderHelper, which opens the file on construction and does the
 * decoding; Read converts one frame into a matrix the caller supplies. The Enumerate extensions
 * wrap a reader in a read-only collection. Each enumerator of that collection creates one matrix
 * and refills it frame by frame through the reader, so the next MoveNext overwrites the frame it
 * yielded before. Disposing the reader closes the file, while disposing an enumerator does not.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using Dalledor.Imaging;
using Dalledor.Verify;

namespace Dalledor.Video
{
    public sealed class AviFileReader : IDisposable
    {
        private readonly string _fullname = null;
        private readonly AviFileReaderHelper _helper;

        public string FullName => _fullname;

        /// <summary>
        /// The frame count is read from the file header when the file is opened; -1 appears only
        /// when there is no helper.
        /// </summary>
        public int Count => _helper == null ? -1 : _helper.GetFrameCount();

        public AviFileReader(string path, IEnumerable<IAviFormatProvider> supportedProviders)
        {
            Argument.IsNeitherNullNorWhitespace(path, "path");

            // The path is resolved to an absolute path against the current directory before the
            // file is opened, and FullName reports that resolved form.
            _fullname = System.IO.Path.GetFullPath(path);
            // The helper opens the file and picks the first provider in supportedProviders that
            // accepts the video format. It throws if opening fails or no provider accepts the
            // format.
            _helper = new AviFileReaderHelper(_fullname, supportedProviders);
        }

        public void Dispose()
        {
            // Close is private, so Dispose is the only way to release the file.
            Close();
        }

        public IImageMatrix CreatePreferredMatrix()
        {
            return _helper.CreatePreferredMatrix();
        }

        public void Read(IImageMatrix matrix, int position, CompressionParameters cparams = null)
        {
            _helper.Read(matrix, position, cparams);
        }

        public Type PreferredMatrixType => _helper.PreferredMatrixType;

        private void Close()
        {
            _helper?.Close();
        }
    }

    /// <summary>
    /// A read-only collection view of a reader. Only enumeration and Count work; every member that
    /// adds, removes, searches, copies or synchronises throws NotSupportedException.
    /// </summary>
    internal sealed class AviFileReaderEnumerable<TMatrix>:
        ICollection<TMatrix>, System.Collections.ICollection where TMatrix : IImageMatrix
    {
        public AviFileReaderEnumerable(AviFileReader reader, Func<TMatrix> matrixFactory, CompressionParameters cparams)
        {
            Argument.IsNotNull(reader, "reader");
            Argument.IsNotNull(matrixFactory, "matrixFactory");

            _reader = reader;
            _matrixFactory = matrixFactory;
            _cparams = cparams;
        }

        public IEnumerator<TMatrix> GetEnumerator()
        {
            // Each call creates a new enumerator with its own matrix from the factory. Separate
            // enumerations therefore do not share a frame buffer, but they all read through the
            // same reader.
            return new AviFileReaderEnumerator<TMatrix>(_reader, _matrixFactory, _cparams);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #region Not Supported by Sequence Stream Interface
        public void Add(TMatrix item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(TMatrix item)
        {
            throw new NotSupportedException();
        }

        public void CopyTo(TMatrix[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }

        public bool Remove(TMatrix item)
        {
            throw new NotSupportedException();
        }

        public void CopyTo(Array array, int index)
        {
            throw new NotSupportedException();
        }

        int System.Collections.ICollection.Count
        {
            get { return this.Count; }
        }

        public object SyncRoot
        {
            get { throw new NotSupportedException(); }
        }

        public bool IsSynchronized
        {
            get { throw new NotSupportedException(); }
        }

        public int Count => _reader.Count;

        #endregion

        #region Instance Fields

        private readonly AviFileReader _reader;
        private readonly Func<TMatrix> _matrixFactory;
        private readonly CompressionParameters _cparams;

        #endregion


        public bool IsReadOnly => true;
    }

    internal sealed partial class AviFileReaderEnumerator<TMatrix>:
        IEnumerator<TMatrix>
        where TMatrix : IImageMatrix
    {
        public AviFileReaderEnumerator(AviFileReader reader, Func<TMatrix> matrixFactory, CompressionParameters cparams)
        {
            Argument.IsNotNull(reader, "reader");
            Argument.IsNotNull(matrixFactory, "matrixFactory");

            _cparams = cparams;
            _reader = reader;
            // The factory is called only once, and every frame is decoded into this same matrix.
            _matrix = matrixFactory();
            // Reset leaves the enumerator before frame 0; the first MoveNext reads it.
            Reset();
        }

        private int Position
        {
            get
            {
                return _position;
            }
            set
            {
                // Setting the current position again skips the read. Any other value reads that
                // frame into _matrix right away, so changing the position is what decodes a frame.
                if (value == _position)
                {
                    return;
                }

                _position = value;
                _reader.Read(_matrix, _position, _cparams);
            }
        }

        /// <summary>
        /// Does nothing, because the reader belongs to the caller and stays open.
        /// </summary>
        public void Dispose()
        {
        }

        object System.Collections.IEnumerator.Current => Current;

        public bool MoveNext()
        {
            // Stops at the last index. With Count 3, the position moves -1→0→1→2 and reads three
            // frames, and the next call returns false. With Count 0, the first call returns false
            // and nothing is read.
            if (Position == _reader.Count - 1)
            {
                return false;
            }

            ++Position;
            return true;
        }

        public void Reset()
        {
            // Sets the field directly instead of going through Position, so resetting reads no
            // frame; the next MoveNext reads frame 0.
            _position = -1;
        }

        #region Instance Fields

        private readonly AviFileReader _reader;
        private int _position = -1;
        private readonly TMatrix _matrix;
        private readonly CompressionParameters _cparams;

        #endregion

    }

    public static class AviFileReaderExtensions
    {
        public static IEnumerable<TMatrix> Enumerate<TMatrix>(this AviFileReader reader, Func<TMatrix> matrixFactory, CompressionParameters cparam = null)
            where TMatrix : IImageMatrix
        {
            return new AviFileReaderEnumerable<TMatrix>(reader, matrixFactory, cparam);
        }

        public static IEnumerable<TMatrix> Enumerate<TMatrix>(this AviFileReader reader, CompressionParameters cparam = null)
            where TMatrix : IImageMatrix, new()
        {
            // Needs a parameterless constructor, and each enumerator builds its one matrix with
            // new TMatrix().
            return new AviFileReaderEnumerable<TMatrix>(reader, () => new TMatrix(), cparam);
        }
    }
}
