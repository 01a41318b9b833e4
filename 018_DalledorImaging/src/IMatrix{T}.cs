using System;
using Dalledor.Primitives;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Non-interleaved matrix with row-major order access
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IMatrix<T> : IMatrix where T : unmanaged
    {
        /// <summary>
        /// The <see cref="T"/> array for this matrix
        /// </summary>
        T[] Data { get; }

        /// <summary>
        /// Returns <see cref="T"/> object by coordinates (x,y)
        /// </summary>
        /// <param name="x">X coordinate in pixels</param>
        /// <param name="y">Y coordinate in pixels</param>
        /// <returns></returns>
        ref T this[int x, int y] { get; }

        /// <summary>
        /// Returns a <see cref="T"/> by coordinates (x,y)
        /// </summary>
        /// <param name="x">X coordinate in pixels</param>
        /// <param name="y">Y coordinate in pixels</param>
        /// <returns></returns>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        T GetPixel(int x, int y);

        /// <summary>
        /// Set the <see cref="T"/> by coordinates (x,y)
        /// </summary>
        /// <param name="x">X coordinate in pixels</param>
        /// <param name="y">Y coordinate in pixels</param>
        /// <param name="color">A <see cref="T"/> to set</param>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        void SetPixel(int x, int y, T color);

        /// <summary>
        /// Fills the entire matrix specified color
        /// </summary>
        /// <param name="color">A <see cref="T"/> to use</param>
        void Fill(T color);

        /// <summary>
        /// Fills the region with specified color
        /// </summary>
        /// <param name="color">A <see cref="T"/> to use</param>
        /// <param name="rect">A region to fill</param>
        void Fill(T color, Rectangle rect);
    }
}
