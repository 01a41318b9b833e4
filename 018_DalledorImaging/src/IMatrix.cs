using System;
using Dalledor.Primitives;
namespace Dalledor.Imaging
{
    /// <summary>
    /// Interface for basic matrix manager
    /// </summary>
    public interface IMatrix : ICloneable
    {
        event EventHandler SizeChanged;

        /// <summary>
        /// Gets the width of this matrix object
        /// </summary>
        int Width { get; }
        /// <summary>
        /// Gets the height of this matrix object
        /// </summary>
        int Height { get; }

        /// <summary>
        /// Gets the stride of this matrix object
        /// </summary>
        int Stride { get; }

        /// <summary>
        /// Gets size object (Width and Height) of this object
        /// </summary>
        Size Size { get; }
        
        /// <summary>
        /// Returns true if matrix has no size
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        /// Returns Type of matrix element
        /// </summary>
        /// <returns></returns>
        Type ElementType { get; }
        /// <summary>
        /// Gets the source array for this matrix
        /// </summary>
        /// <returns></returns>
        Array DataArray { get; }

        /// <summary>
        /// Clears all data in this matrix
        /// </summary>
        void Clear();
        /// <summary>
        /// Clears defined rectangle in this matrix
        /// </summary>
        /// <param name="rect">Defined area to clear</param>
        void Clear(Rectangle rect);

        /// <summary>
        /// Resizes the internal matrix and cleares.
        /// </summary>
        /// <param name="width">New width in pixels</param>
        /// <param name="height">New height in pixels</param>
        void Resize(int width, int height);

        /// <summary>
        /// Resizes the internal matrix and cleares.
        /// </summary>
        /// <param name="size">New size object</param>
        void Resize(Size size);

        /// <summary>
        /// Compares contents this matrix with another
        /// </summary>
        /// <param name="matrix"></param>
        /// <returns></returns>
        bool BinaryCompare(IMatrix matrix);


        /// <summary>
        /// Copies all the contents of this matrix to another source
        /// </summary>
        /// <param name="matrix">Target matrix</param>
        void CopyTo(IMatrix matrix);

        /// <summary>
        /// Copies a region of data to another matrix.
        /// </summary>
        /// <param name="matrix">Target matrix</param>
        /// <param name="srcRect">Bounding rectangle on source matrix</param>
        void CopyTo(IMatrix matrix, Rectangle srcRect);
        /// <summary>
        /// Copies a region of data to another matrix.
        /// </summary>
        /// <param name="matrix">Target matrix</param>
        /// <param name="srcRect">Bounding rectangle on source matrix</param>
        /// <param name="destX">X location to copy to on the destination matrix</param>
        /// <param name="destY">Y location to copy to on the destination matrix</param>
        void CopyTo(IMatrix matrix, Rectangle srcRect, int destX, int destY);
    }
}
