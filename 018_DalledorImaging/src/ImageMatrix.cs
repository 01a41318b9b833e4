/*
 * Base for image matrices whose pixels are an unmanaged type T stored in the inherited array. Each
 * subclass names its DataFormat, and LockData exposes the array as ImageData. Copies into other
 * image matrices go through a ColorSpaceConverter chosen by the source and destination formats.
 * Load and Save throw NotSupportedException unless a subclass overrides them.
 */
using System;
using System.IO;

namespace Dalledor.Imaging
{
    [Serializable]
    public abstract class ImageMatrix<T> : BaseMatrix<T>, IImageMatrix
        where T : unmanaged
    {
        /// <summary>
        /// The chained constructor allocates the width*height elements first, then the converter
        /// from the data's format to this matrix's DataFormat fills them.
        /// </summary>
        protected ImageMatrix(ImageData imageData)
            : this(imageData.Width, imageData.Height)
        {
            ColorSpaceConverter.GetConverter(imageData.Format, DataFormat).ConvertToMatrix(imageData, this);
        }

        protected ImageMatrix()
            : this(0, 0)
        {
        }

        protected ImageMatrix(Primitives.Size size)
            : this(size.Width, size.Height)
        {
        }

        protected ImageMatrix(int width, int height)
            : base(width, height)
        {
        }

        #region IImageMatrix Members

        public virtual void Load(Stream stream)
        {
            throw new NotSupportedException();
        }

        public virtual void Load(string fileName)
        {
            throw new NotSupportedException();
        }

        public virtual void Save(Stream stream)
        {
            throw new NotSupportedException();
        }

        public virtual void Save(string fileName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Accepts only rectangles with non-negative position and size whose right and bottom edges
        /// stay within the matrix.
        /// </summary>
        private bool ValidateRectangle(Primitives.Rectangle rect)
        {
            if (rect.X < 0)
                return false;

            if (rect.Y < 0)
                return false;

            if (rect.Right > _width)
                return false;

            if (rect.Bottom > _height)
                return false;

            if (rect.Width < 0)
                return false;

            if (rect.Height < 0)
                return false;

            return true;
        }

        public virtual ImageData LockData()
        {
            // Covers the whole array, with the length given in bytes as the element count times
            // SizeOfT.
            ArrayImageDataBuffer buffer = new ArrayImageDataBuffer(_arr, 0, _arr.Length * SizeOfT);
            return new ImageData(buffer, new ImageDataSlice(buffer.Pointer, Stride), Width, Height, DataFormat);
        }

        public virtual ImageData LockData(Primitives.Rectangle rect)
        {
            Verify.Argument.IsInRange(ValidateRectangle(rect), "rect");

            int stride = Stride;
            // Byte offset of the rectangle's first pixel. Example: a ColorMatrix 10 pixels wide
            // has stride 30, so a rectangle at X=2, Y=1 starts at byte 36.
            int startIndex = stride * rect.Y + (rect.X * SizeOfT);
            // The buffer runs to the end of the array while the slice keeps the full row stride,
            // so each row of the locked region is reached by stepping one whole matrix row.
            ArrayImageDataBuffer buffer = new ArrayImageDataBuffer(_arr, startIndex, (_arr.Length * SizeOfT) - startIndex);
            return new ImageData(buffer, new ImageDataSlice(buffer.Pointer, stride), rect.Width, rect.Height, DataFormat);
        }

        protected override void CopyToWithConversion(IMatrix matrix)
        {
            // An image-matrix destination goes through the converter from this format to its
            // format; any other matrix falls back to the base copy. The two overloads below do the
            // same with a source rectangle and with a destination offset.
            if (matrix is IImageMatrix dstMatrix)
                ColorSpaceConverter.GetConverter(DataFormat, dstMatrix.DataFormat).ConvertMatrix(this, dstMatrix);
            else
                base.CopyToWithConversion(matrix);
        }

        protected override void CopyToWithConversion(IMatrix matrix, Primitives.Rectangle srcRect)
        {
            if (matrix is IImageMatrix dstMatrix)
                ColorSpaceConverter.GetConverter(DataFormat, dstMatrix.DataFormat).ConvertMatrix(this, srcRect, dstMatrix);
            else
                base.CopyToWithConversion(matrix, srcRect);
        }

        protected override void CopyToWithConversion(IMatrix matrix, Primitives.Rectangle srcRect, int destX, int destY)
        {
            if (matrix is IImageMatrix dstMatrix)
                ColorSpaceConverter.GetConverter(DataFormat, dstMatrix.DataFormat).ConvertMatrix(this, srcRect, dstMatrix, destX, destY);
            else
                base.CopyToWithConversion(matrix, srcRect, destX, destY);
        }

        public abstract ImageDataFormat DataFormat { get; }

        #endregion IImageMatrix Members
    }
}
