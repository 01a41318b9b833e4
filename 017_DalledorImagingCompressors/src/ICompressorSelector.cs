/*
 * Declares how a compressor is chosen, either from a stream or from a file extension, and how
 * compressor headers are written.
 */
namespace Dalledor.Imaging.Compressors {

    using System;
    using System.IO;

    public interface ICompressorSelector {

        Stream GetCompressor(Stream stream, out IMatrixCompressor compressor);
        IFileCompressor GetCompressor(string fileExtension);

        Stream WriteHeader(
            Stream stream,
            CompressorInfo info);

    }

}
