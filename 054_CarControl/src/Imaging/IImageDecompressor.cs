/*
 * Turns compressed bytes plus a format string back into a T.
 */
using System.Threading.Tasks;

namespace CarControl.Imaging
{
    public interface IImageDecompressor<T>
    {
        T Decompress(string format, byte[] imageData);
        Task<T> DecompressAsync(string format, byte[] imageData);
    }
}
