using System.Threading.Tasks;
using Dalledor.Framework;

namespace Recar2.Imaging
{
    /// <summary>
    /// Представляет интерфейс компрессора изображений.
    /// </summary>
    /// <typeparam name="T">Тип исходного изображения.</typeparam>
    public interface IImageCompressor<in T>
    {
        /// <summary>
        /// Создает и возвращает сжатое изображение синхронно.
        /// </summary>
        /// <param name="image">Источник изображения.</param>
        /// <param name="format">
        /// Расширение параметров сжатия результирующей картинки. Поддерживаемые форматы: jpg/jpeg/png. Если
        /// указанный формат не поддерживается или <c>null</c>, то формат будет зависеть от указанного в AppConfig
        /// параметра "ImageFormat". По умолчанию используется jpg с заданным коэффициентом качества в AppConfig.
        /// </param>
        /// <returns>Сжатое изображение или пустое значение, если сжатие не произошло.</returns>
        /// <exception cref="Error"><paramref name="image"/> - пустое значение.</exception>
        CompressedImage Compress(T image, string format = null);

        /// <summary>
        /// Создает и возвращает сжатое изображение асинхронно.
        /// </summary>
        /// <param name="image">Источник изображения.</param>		
        /// <param name="format">
        /// Имя и параметры сжатия результирующей картинки. Поддерживаемые форматы: jpg/jpeg/png. Если
        /// указанный формат не поддерживается или <c>null</c>, то формат будет зависеть от ApplicationProfile секции
        /// "ImageFormat" или AppConfig параметра "ImageFormat". По умолчанию используется jpg с заданным коэффициентом
        /// качества в ApplicationProfile секции.
        /// </param>
        /// <returns>Сжатое изображение или пустое значение, если сжатие не произошло.</returns>
        /// <exception cref="Error"><paramref name="image"/> - пустое значение.</exception>
        Task<CompressedImage> CompressAsync(T image, string format = null);
    }
}
