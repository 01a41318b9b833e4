/*
 * Extends the matrix compressor contract with saving and loading an image matrix. Each of the two
 * operations takes either an open stream or a file path.
 */
namespace Dalledor.Imaging.Compressors
{
    using System.IO;

    public interface IFileCompressor : IMatrixCompressor
    {
        string FileExtensions { get; }

        void SaveToFile(
            Stream stream,
            IImageMatrix matrix
        );

        void SaveToFile(
            string file,
            IImageMatrix matrix
        );

        void LoadFromFile(
            Stream stream,
            IImageMatrix matrix
        );

        void LoadFromFile(
            string file,
            IImageMatrix matrix
        );

    }


}
