/*
 * Declares compression of image data or a matrix into a stream, decompression back from a stream,
 * and creation of a setup control.
 */
namespace Dalledor.Imaging.Compressors
{
    using System.IO;
    using Dalledor.Setup;

    public interface IMatrixCompressor
    {
        CompressorInfo Info { get; }

        void Compress(Stream stream, ImageData data);
        void Compress(Stream stream, IImageMatrix matrix);
        void Decompress(Stream stream, IImageMatrix matrix);
        ImageData Decompress(Stream stream);

        ISetupControl CreateSetup();

    }

}
