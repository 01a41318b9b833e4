using Dalledor.FFmpeg;

namespace Dalledor.Imaging.FFmpeg
{
    /// <summary>
    /// Picks an image format for a decoded pixel format; the pixel format is passed by reference,
    /// so an implementation may change it.
    /// </summary>
    public interface IImageDataFormatPicker
    {
        /// <summary>
        /// Подбирает формат изображения для формата пикселя.
        /// </summary>
        /// <param name="pixelFormat">Формат пикселя.</param>
        /// <returns>Формат изображения.</returns>
        ImageDataFormat PickImageDataFormat(ref PixelFormat pixelFormat);
    }
}
