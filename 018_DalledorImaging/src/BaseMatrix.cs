/*
 * Holds a width × height grid of unmanaged elements in one row-major array and copies, fills,
 * compares and clones it. When the target has the same element type, copies work on raw bytes
 * through pinned pointers, in one block or row by row. Targets of another element type go to
 * virtual conversion hooks, and by default the chain of hooks ends in NotSupportedException.
 * Resize replaces the array and raises SizeChanged. Clones are built through a virtual factory, so
 * a subclass gets clones of its own type.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using Dalledor.Framework;
using Dalledor.Primitives;

namespace Dalledor.Imaging
{
    [Serializable]
    public class BaseMatrix<T> : IMatrix<T>, ICloneable
        where T : unmanaged
    {
        /// <summary>
        /// Byte size of one element, computed once for each closed generic type; the copy code uses
        /// it to turn element counts and offsets into byte counts.
        /// </summary>
        [NonSerialized]
        protected static readonly unsafe Int32 SizeOfT = sizeof(T);

        /// <summary>
        /// Row-major storage: element (x, y) sits at index y * _width + x, and the length is _width
        /// * _height.
        /// </summary>
        protected T[] _arr;
        protected Int32 _width;
        protected Int32 _height;

        /// <summary>
        /// Not serialized, so a deserialized matrix starts with no subscribers; add and remove lock
        /// on the instance.
        /// </summary>
        [NonSerialized]
        private EventHandler _sizeChanged;


        public event EventHandler SizeChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)] add { _sizeChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)] remove { _sizeChanged -= value; }
        }
        #region Constructors
        /// <summary>
        /// Produces an empty matrix that holds the shared empty array.
        /// </summary>
        public BaseMatrix() : this(0, 0) { }
        public BaseMatrix(Size size) : this(size.Width, size.Height) { }
        public BaseMatrix(Int32 width, Int32 height)
        {
            _arr = CreateArr(width, height);
        }
        /// <summary>
        /// The caller's array is kept as the storage, not copied, so later writes through either
        /// reference are seen by both; its length must equal width * height.
        /// </summary>
        public BaseMatrix(Int32 width, Int32 height, T[] data)
        {
            Verify.Argument.IsNotNull(data, nameof(data));

            _arr = CreateArr(width, height, data);
        }
        #endregion



        #region Internal methods
        /// <summary>
        /// Records the new dimensions first, then hands allocation and validation to the virtual
        /// CreateData.
        /// </summary>
        private T[] CreateArr(Int32 width, Int32 height, T[] data = null)
        {
            _width = width;
            _height = height;
            return CreateData(width, height, data);
        }
        #endregion



        /// <summary>
        /// Negative dimensions or a data length other than width * height throw. If either
        /// dimension is zero, the shared empty array is returned instead of a new one. Otherwise
        /// the given array is returned, or a fresh zeroed one when none is given.
        /// </summary>
        protected virtual T[] CreateData(Int32 width, Int32 height, T[] data = null)
        {
            Verify.Argument.IsNotNegative(width, nameof(width));
            Verify.Argument.IsNotNegative(height, nameof(height));
            Verify.Argument.IsFalse(data != null && width*height != data.Length, nameof(data), "Wrong size.");

            if (width == 0 || height == 0)
                return Dalledor.FFmpeg.Preallocated<T>.EmptyArray;

            return data ?? new T[width * height];
        }

        /// <summary>
        /// Writes the rectangle into target as tightly packed rows of rect.Width elements, so
        /// target must already hold rect.Width * rect.Height elements; the callers check the bounds
        /// first.
        /// </summary>
        protected unsafe void CloneArea(T[] target, Rectangle rect)
        {
            fixed (T* ptrSrc = _arr)
            fixed (T* ptrDst = target)
            {
                // A rectangle at the origin that spans full rows is one contiguous run of bytes,
                // so a single copy of Stride * rect.Height bytes is enough.
                if (rect.X == 0 && rect.Y == 0 && rect.Width == _width)
                {
                    ImagingUtility.CopyMemory(ptrSrc, ptrDst, Stride*rect.Height);
                }
                else
                {
                    Int32 stride     = Stride;
                    Int32 copyLength = rect.Width * SizeOfT;

                    // Example: with 3-byte elements and width 10 the stride is 30. For rect (2, 1,
                    // 4, 3) the start is at byte 1*30 + 2*3 = 36, and three rows of 12 bytes are
                    // copied, each 30 bytes further on in the source.
                    byte* pT = (byte*)ptrSrc + (rect.Y * stride) +
                                                (rect.X * SizeOfT);
                    byte* pThisEnd = pT + (stride * rect.Height);

                    byte* pArr = (byte*)ptrDst;

                    while(pT != pThisEnd)
                    {
                        ImagingUtility.CopyMemory(pT, pArr, copyLength);
                        pT += stride;
                        pArr = pArr + copyLength;
                    }
                }
            }
        }



        /// <summary>
        /// Resizes the target to this matrix's size and copies every row into it. When both strides
        /// match this is one block copy; otherwise each row of _width elements is copied and each
        /// side advances by its own stride.
        /// </summary>
        public unsafe void CopyTo(IMatrix matrix)
        {
            Verify.Argument.IsNotNull(matrix, nameof(matrix));

            // Any other element type takes the conversion path.
            if(matrix is IMatrix<T> typedMatrix)
            {
                typedMatrix.Resize(_width, _height);

                fixed(T* ptrSrc = _arr)
                fixed(T* ptrDst = typedMatrix.Data)
                {
                    Int32 stride     = Stride;
                    Int32 strideDst = typedMatrix.Stride;

                    if(stride == strideDst)
                    {
                        ImagingUtility.CopyMemory(ptrSrc, ptrDst, Stride * _height);
                    }
                    else
                    {
                        Int32 copyLength = _width * SizeOfT;

                        byte* pSrc    = (byte*)ptrSrc;
                        byte* pSrcEnd = pSrc + (stride * _height);

                        byte* pDst = (byte*)ptrDst;

                        while(pSrc != pSrcEnd)
                        {
                            ImagingUtility.CopyMemory(pSrc, pDst, copyLength);
                            pSrc += stride;
                            pDst += strideDst;
                        }
                    }
                }
            }
            else
            {
                CopyToWithConversion(matrix);
            }
        }

        /// <summary>
        /// The default hooks only resize the target and forward to the four-argument hook, which
        /// throws unless a subclass overrides it.
        /// </summary>
        protected virtual void CopyToWithConversion(IMatrix matrix)
        {
            matrix.Resize(_width, _height);
            CopyToWithConversion(matrix, new Rectangle(0, 0, _width, _height), 0, 0);
        }

        /// <summary>
        /// Resizes the target to the rectangle's size and fills it through CloneArea. CloneArea
        /// packs the rows, so this relies on the target's rows lying Width × SizeOfT bytes apart.
        /// </summary>
        public void CopyTo(IMatrix matrix, Rectangle srcRect)
        {
            Verify.Argument.IsNotNull(matrix, nameof(matrix));
            Verify.Argument.IsInRange(srcRect.X >= 0 && srcRect.Y >= 0 && srcRect.Bottom <= _height && srcRect.Right <= _width, nameof(srcRect), "Coordinates are out of bounds.");

            if(matrix is IMatrix<T> typedMatrix)
            {
                typedMatrix.Resize(srcRect.Width, srcRect.Height);
                CloneArea(typedMatrix.Data, srcRect);
            }
            else
            {
                CopyToWithConversion(matrix, srcRect);
            }
        }

        protected virtual void CopyToWithConversion(IMatrix matrix, Rectangle srcRect)
        {
            matrix.Resize(srcRect.Width, srcRect.Height);
            CopyToWithConversion(matrix, srcRect, 0, 0);
        }

        /// <summary>
        /// Copies into the target without resizing it. The destination point must lie inside the
        /// target and the rectangle must fit from there. A zero-height rectangle copies nothing,
        /// because the start and end pointers are equal.
        /// </summary>
        public unsafe void CopyTo(IMatrix matrix, Rectangle srcRect, Int32 destX, Int32 destY)
        {
            Verify.Argument.IsNotNull(matrix, nameof(matrix));
            Verify.Argument.IsInRange(srcRect.X >= 0 && srcRect.Y >= 0 && srcRect.Bottom <= _height && srcRect.Right <= _width, nameof(srcRect), "Coordinates are out of bounds.");
            Verify.Argument.IsInRange(0, destX, matrix.Width  - 1, nameof(destX));
            Verify.Argument.IsInRange(0, destY, matrix.Height - 1, nameof(destY));
            Verify.Argument.IsInRange(destX + srcRect.Width  <= matrix.Width,  nameof(srcRect));
            Verify.Argument.IsInRange(destY + srcRect.Height <= matrix.Height, nameof(srcRect));

            if(matrix is IMatrix<T> typedMatrix)
            {
                fixed(T* ptrSrc = _arr)
                fixed(T* ptrDst = typedMatrix.Data)
                {
                    Int32 stride    = Stride;
                    Int32 strideDst = typedMatrix.Stride;
                    Int32 copyLength = srcRect.Width * SizeOfT;

                    // One block copy only when whole source rows go to column 0 and both sides
                    // have the same packed stride, so the rows are contiguous in both buffers.
                    if((srcRect.X == 0 && srcRect.Width == _width) && (stride == strideDst) && (stride == copyLength) && (destX == 0))
                    {
                        byte* pByteSrc = (byte*)ptrSrc + srcRect.Y * stride;
                        byte* pByteDst = (byte*)ptrDst + destY    * strideDst;

                        ImagingUtility.CopyMemory(pByteSrc, pByteDst, stride * srcRect.Height);
                    }
                    else
                    {
                        // Example: with 4-byte elements, source stride 40, target stride 80,
                        // srcRect (1, 2, 3, 2) and destination (5, 0): the source starts at byte
                        // 84 and the target at byte 20, and two rows of 12 bytes are copied.
                        byte* pSrc    = (byte*)ptrSrc + (srcRect.Y * stride   ) + (srcRect.X   * SizeOfT);
                        byte* pDst    = (byte*)ptrDst + (destY     * strideDst) + (destX * SizeOfT);
                        byte* pSrcEnd = pSrc + (stride * srcRect.Height);

                        while(pSrc != pSrcEnd)
                        {
                            ImagingUtility.CopyMemory(pSrc, pDst, copyLength);
                            pSrc += stride;
                            pDst += strideDst;
                        }
                    }
                }
            }
            else
            {
                CopyToWithConversion(matrix, srcRect, destX, destY);
            }
        }

        /// <summary>
        /// The end of the conversion chain. Subclasses that support other element types override
        /// it.
        /// </summary>
        protected virtual void CopyToWithConversion(IMatrix matrix, Rectangle srcRect, Int32 destX, Int32 destY)
        {
            throw new NotSupportedException("Target matrix type is not supported.");
        }



        #region IMatrix<T>
        /// <summary>
        /// Returns a reference, so callers can modify the element in place. Only the flat index is
        /// range-checked by the array, so an x past the end of a row addresses the next row.
        /// </summary>
        public ref T this[Int32 x, Int32 y]
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => ref _arr[y * _width + x];
        }

        public T GetPixel(Int32 x, Int32 y) => _arr[x + (y * _width)];

        public void SetPixel(Int32 x, Int32 y, T color) => _arr[x + (y * _width)] = color;

        public T[] Data => _arr;

        public Int32 Width => _width;

        public Int32 Height => _height;

        /// <summary>
        /// Packed row length in bytes in the base class. It is virtual, and every byte copy here
        /// steps rows by it.
        /// </summary>
        public virtual Int32 Stride => _width * SizeOfT;

        public Size Size => new Size(_width, _height);

        public Boolean IsEmpty => (_height == 0 || _width == 0);

        public Type ElementType => typeof(T);

        public Array DataArray => _arr;

        /// <summary>
        /// When set, Resize to a different size throws; a Resize to the current size still returns
        /// quietly.
        /// </summary>
        public Boolean IsSizeChangeLocked { get; set; }



        /// <summary>
        /// Pixel contents are not kept: a new, zeroed or shared empty array replaces the old one,
        /// and SizeChanged is raised only after the replacement. A same-size call does nothing and
        /// raises no event.
        /// </summary>
        public void Resize(Int32 width, Int32 height)
        {
            if(_width == width && _height == height) return;

            Verify.State.IsFalse(IsSizeChangeLocked, "Matrix size is locked.");

            _arr = CreateArr(width, height);
            _sizeChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Resize(Size size) => Resize(size.Width, size.Height);
        #region Comparison
        /// <summary>
        /// An empty matrix equals any empty matrix, whatever its element type. A non-empty matrix
        /// equals only one with the same element type and dimensions whose bytes are all equal.
        /// </summary>
        public Boolean BinaryCompare(IMatrix matrix)
        {
            Verify.Argument.IsNotNull(matrix, nameof(matrix));

            if(ReferenceEquals(this, matrix)) return true;
            if(IsEmpty) return matrix.IsEmpty;

            if(matrix is IMatrix<T> typedMatrix)
            {
                if(typedMatrix.Width != _width || typedMatrix.Height != _height) return false;
                return ImagingUtility.CompareArrays(_arr, typedMatrix.Data);
            }
            return false;
        }
        #endregion
        #region Fill
        public virtual void Clear() => Fill(default);

        public virtual void Clear(Rectangle rect) => Fill(default, rect);

        public virtual void Fill(T color)
        {
            for(Int32 i = 0; i < _arr.Length; i++)
                _arr[i] = color;
        }

        /// <summary>
        /// Walks the rectangle by flat index. Example: width 10 and bounds (2, 1, 3, 2) give i = 12
        /// and end = 32, so elements 12–14 and 22–24 are set.
        /// </summary>
        public virtual void Fill(T color, Rectangle bounds)
        {
            Verify.Argument.IsInRange(bounds.X >= 0 && bounds.Y >= 0 && bounds.Bottom <= _height && bounds.Right <= _width, nameof(bounds), "Coordinates are out of range.");

            var i = bounds.X + bounds.Y * _width;
            var end = i + (bounds.Height * _width);
            while(i != end)
            {
                var k    = i;
                var kEnd = k + bounds.Width;
                while(k != kEnd) _arr[k++] = color;
                i += _width;
            }
        }
        #endregion
        #endregion

        #region ICloneable
        #region Internal methods
        /// <summary>
        /// Factory for clones; subclasses override it so that Clone returns their own type.
        /// </summary>
        protected virtual BaseMatrix<T> CreateObjectCore(Int32 width, Int32 height) => new BaseMatrix<T>(width, height);

        /// <summary>
        /// The clone gets the same dimensions, and Stride * _height bytes are copied into it; an
        /// empty matrix skips the copy.
        /// </summary>
        protected virtual unsafe BaseMatrix<T> InternalClone()
        {
            var clone = CreateObjectCore(Width, Height);

            if(!IsEmpty)
            {
                fixed(T* ptrSrc = _arr)
                fixed(T* ptrClone = clone._arr)
                {
                    ImagingUtility.CopyMemory(ptrSrc, ptrClone, Stride * _height);
                }
            }

            return clone;
        }

        /// <summary>
        /// The rectangle must lie inside the matrix. The clone has the rectangle's size and is
        /// filled through CloneArea, which is skipped when the clone is empty.
        /// </summary>
        protected virtual BaseMatrix<T> InternalClone(Rectangle bounds)
        {
            Verify.Argument.IsInRange(bounds.X >= 0 && bounds.Y >= 0 && bounds.Bottom <= _height && bounds.Right <= _width, nameof(bounds), "Coordinates are out of range.");

            var clone = CreateObjectCore(bounds.Width, bounds.Height);

            if(!clone.IsEmpty)
            {
                CloneArea(clone.Data, bounds);
            }

            return clone;
        }

        /// <summary>
        /// The interpolation turns the doubled braces into the placeholders {0} and {1}, giving
        /// text such as "Width=640, Height=480".
        /// </summary>
        public override String ToString() => String.Format(CultureInfo.InvariantCulture, $"{nameof(Width)}={{0}}, {nameof(Height)}={{1}}", _width, _height);
        #endregion


        public BaseMatrix<T> Clone() => InternalClone();

        public BaseMatrix<T> Clone(Rectangle bounds) => InternalClone(bounds);

        /// <summary>
        /// The interface version returns the same full clone as Clone().
        /// </summary>
        Object ICloneable.Clone() => InternalClone();
        #endregion
    }
}
