/*
 * Writes an image of type T to a caller-owned Stream in a given format.
 */
using System.IO;
using System.Threading.Tasks;

namespace CarControl.Imaging
{
    public interface IImageSaveService<in T>
    {
        void Save(T image, string format, Stream stream);
        Task SaveAsync(T image, string format, Stream stream);
    }
}
