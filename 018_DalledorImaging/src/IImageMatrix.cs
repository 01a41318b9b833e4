using Dalledor.Primitives;
using System.IO;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Interface for image matrix manager
    /// </summary>
    public interface IImageMatrix : IMatrix
    {
        /// <summary>
        /// Linear display format
        /// </summary>
        ImageDataFormat DataFormat { get; }

        /// <summary>
        /// Locks the entire matrix data as ImageData for fast access
        /// </summary>
        /// <returns>An ImageData instance of current matrix</returns>
        ImageData LockData();

        /// <summary>
        /// Locks a defined image rectangle
        /// </summary>
        /// <param name="rect">Required area to operate</param>
        /// <returns>An ImageData instance of current matrix</returns>
        ImageData LockData(Rectangle rect);

        /// <summary>
        /// Loads a matrix from the stream
        /// </summary>
        /// <param name="stream">Input stream</param>
        void Load(Stream stream);
        /// <summary>
        /// Loads a matrix from the file
        /// </summary>
        /// <param name="fileName">File to load matrix from</param>
        void Load(string fileName);

        /// <summary>
        /// Saves a matrix to the stream
        /// </summary>
        /// <param name="stream">Output stream</param>
        void Save(Stream stream);
        /// <summary>
        /// Saves a matrix to the file
        /// </summary>
        /// <param name="fileName">A file to write matrix in</param>
        void Save(string fileName);

    }
}
