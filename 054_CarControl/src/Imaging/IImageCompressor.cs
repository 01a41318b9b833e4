/*
 * Compresses an image of type T; T is contravariant, so a compressor for a base type also serves
 * derived types.
 */
using System.Threading.Tasks;

namespace CarControl.Imaging
{
    public interface IImageCompressor<in T>
    {
        /// <summary>
        /// format is optional and defaults to null.
        /// </summary>
        CompressedImage Compress(T image, string format = null);
        Task<CompressedImage> CompressAsync(T image, string format = null);
    }
}
