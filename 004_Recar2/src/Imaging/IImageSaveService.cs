using System.IO;
using System.Threading.Tasks;

namespace Recar2.Imaging
{
    /// <summary>
    /// Представляет интерфейс сохранения изображений.
    /// </summary>
    /// <typeparam name="T">Тип исходного изображения.</typeparam>
    public interface IImageSaveService<in T>
    {
        /// <summary>
        /// Сохраняет изображение из потока в файл синхронно.
        /// </summary>
        /// <param name="image">Источник изображения.</param>
        /// <param name="format">
        /// Имя и параметры сохранения результирующей картинки. Поддерживаемые форматы: jpg/jpeg/png. Если
        /// указанный формат не поддерживается или <c>null</c>, то формат будет зависеть от ApplicationProfile секции
        /// "ImageFormat" или AppConfig параметра "ImageFormat". По умолчанию используется jpg с заданным коэффициентом
        /// качества в ApplicationProfile секции.
        /// </param>        
        /// <param name="stream">Поток для записи файла с данными изображения.</param>
        /// <exception cref="Dalledor.Error"><paramref name="image"/> - пустое значение.</exception>
	    /// <exception cref="Dalledor.Error"><paramref name="stream"/> - пустое значение.</exception>
        void Save(T image, string format, Stream stream);

        /// <summary>
        /// Сохраняет изображение из потока в файл асинхронно.
        /// </summary>
        /// <param name="image">Источник изображения.</param>
        /// <param name="format">
        /// Имя и параметры сохранения результирующей картинки. Поддерживаемые форматы: jpg/jpeg/png. Если
        /// указанный формат не поддерживается или <c>null</c>, то формат будет зависеть от ApplicationProfile секции
        /// "ImageFormat" или AppConfig параметра "ImageFormat". По умолчанию используется jpg с заданным коэффициентом
        /// качества в ApplicationProfile секции.
        /// </param>
        /// <param name="stream">Поток для записи файла с данными изображения.</param>
        /// <exception cref="Dalledor.Error"><paramref name="image"/> - пустое значение.</exception>
	    /// <exception cref="Dalledor.Error"><paramref name="stream"/> - пустое значение.</exception>
        Task SaveAsync(T image, string format, Stream stream);
    }
}
