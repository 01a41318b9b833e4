/*
 * Provides the gzip content coding: GZipStream decompresses request bodies and compresses
 * responses at the chosen level. Each wrapper leaves the underlying stream open.
 */
using System.IO;
using System.IO.Compression;

namespace Dalledor.Http.Content
{
    public sealed class GZipContentEncoder : IContentEncoder
    {
        public GZipContentEncoder(CompressionLevel compressionLevel = CompressionLevel.Optimal)
        {
            CompressionLevel = compressionLevel;
        }

        public CompressionLevel CompressionLevel { get; }

        public string ContentEncoding => "gzip";

        public Stream WrapInputStream(Stream inputStream) => new GZipStream(inputStream, CompressionMode.Decompress, leaveOpen: true);

        public Stream WrapOutputStream(Stream outputStream) => new GZipStream(outputStream, CompressionLevel, leaveOpen: true);
    }
}
