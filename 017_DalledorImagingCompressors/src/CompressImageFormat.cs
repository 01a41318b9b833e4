using System;
using System.Drawing.Imaging;

namespace Dalledor.Imaging.Compressors
{
    /// <summary>
    /// Класс, описывающий формат Compress.
    /// </summary>
    [Serializable]
    public static class CompressImageFormat
    {
        /// <summary>
        /// Формат, указывающий на то, что используемые данные являются сжатыми результатом выполнения операции "Пиксельное сжатие".
        /// </summary>
        public static readonly ImageDataFormat Compressed;

        static CompressImageFormat()
        {
            // Created once per AppDomain by the static constructor. MediaCompressor compares
            // formats with ==, so every check refers to this single instance.
            Compressed = ImageDataFormat.CreateCompressedFormat("Compressed", true, true, new Service());
        }

        /// <summary>
        /// Класс, реализующий сервис, управляющий сжатыми изображениями.
        /// </summary>
        private sealed class Service : ICompressedFormatService
        {
            /// <summary>
            /// Получает или задает формат изображения, ассоциированный с заданным типом.
            /// </summary>
            public ImageFormat AssociatedImageFormat
            {
                get { return ImageFormat.Bmp; }
            }

            /// <summary>
            /// Выделяет буфер под изображение на основе его заголовка.
            /// </summary>
            /// <param name="data">Заголовок изображения.</param>
            /// <param name="width">Ширина выделяемого буфера.</param>
            /// <param name="height">Высота выделяемого буфера.</param>
            /// <returns>Выделенный под изображение буфер.</returns>
            /// <exception cref="System.FormatException"> Формат не может быть представлен данными.</exception>
            public ImageData LockData(byte[] data, int width, int height)
            {
                return null;
            }

            /// <summary>
            /// Получает размеры на основе заголовка.
            /// </summary>
            /// <param name="data">Заголовок.</param>
            /// <param name="width">Ширина.</param>
            /// <param name="height">Высота.</param>
            public void ParseHeader(byte[] data, out int width, out int height)
            {
                width = 0;
                height = 0;
            }

            public Dalledor.Primitives.Size ParseHeader(byte[] data)
            {
                ParseHeader(data, out var width, out var height);
                return new Dalledor.Primitives.Size(width, height);
            }

            /// <summary>
            /// Возвращает успешно ли прошло декодирование для заданного формата <paramref name="fileExtension"/>.
            /// </summary>
            /// <param name="fileExtension">Формат.</param>
            /// <returns><c>true</c> - успешно; <c>false</c> - не успешно.</returns>
            public bool SupportsFileExtension(string fileExtension)
            {
                return false;
            }

            /// <summary>
            /// Разблокирует занятый под <paramref name="imageData"/> буфер и возвращает заголовок (новый) сжатого формата.
            /// </summary>
            /// <param name="imageData">Буфер.</param>
            /// <returns>Заголовок (новый).</returns>
            public byte[] UnlockData(ImageData imageData)
            {
                return null;
            }
        }
    }
}
