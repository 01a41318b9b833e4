/*
 * Copies a stream from its current position to its end into a new byte array.
 */
using System.IO;

namespace Recar2.Models
{
    internal static class OpenVinoModelLoaderUtility
    {
        public static byte[] ReadAllBytesFromStream(Stream stream)
        {
            using (var memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }
    }
}
