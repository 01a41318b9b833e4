using System.IO;

namespace Dalledor.Http.Content
{
    internal static class StreamExtensions
    {
        /// <summary>
        /// Reads the stream from its current position to the end, in blocks of bufferSize bytes.
        /// </summary>
        public static byte[] ReadToEnd(this Stream stream, int bufferSize)
        {
            Verify.Argument.IsNotNull(stream, nameof(stream));
            Verify.Argument.IsPositive(bufferSize, nameof(bufferSize));

            using (var memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream, bufferSize);
                return memoryStream.ToArray();
            }
        }
    }
}
