/*
 * Provides the deflate content coding: DeflateStream decompresses request bodies and compresses
 * responses at the chosen level. Each wrapper leaves the underlying stream open for its owner.
 */
using System.IO;
using System.IO.Compression;

namespace Dalledor.Http.Content
{
    public sealed class DeflateContentEncoder : IContentEncoder
    {
        public DeflateContentEncoder(CompressionLevel compressionLevel = CompressionLevel.Optimal)
        {
            CompressionLevel = compressionLevel;
        }

        public CompressionLevel CompressionLevel { get; }

        public string ContentEncoding => "deflate";

        public Stream WrapInputStream(Stream inputStream) => new DeflateStream(inputStream, CompressionMode.Decompress, leaveOpen: true);

        public Stream WrapOutputStream(Stream outputStream) => new DeflateStream(outputStream, CompressionLevel, leaveOpen: true);
    }
}
