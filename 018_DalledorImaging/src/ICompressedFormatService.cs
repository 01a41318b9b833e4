using Dalledor.Primitives;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Provide base interactions for compressed formats
    /// </summary>
    public interface ICompressedFormatService
    {
        /// <summary>
        /// Parses image header
        /// </summary>
        /// <param name="data">Raw data for header, at least 12 bytes required</param>
        /// <returns></returns>
        Size ParseHeader(byte[] data);

        /// <summary>
        /// Checks is associated format supports fileExtension
        /// </summary>
        /// <param name="fileExtension">File extension to check support</param>
        /// <returns></returns>
        bool SupportsFileExtension(string fileExtension);
    }
}
