using System.IO;
using System.Runtime.InteropServices;

namespace Dalledor.Imaging.Compressors
{
    /// <summary>
    /// Класс, конвертирующий сжатый формат в распакованный.
    /// </summary>
    public sealed class CompressToPacketConverter : BaseToPackedColorConverter
    {
        /// <summary>
        /// Получает компрессор.
        /// </summary>
        public IMatrixCompressor Compressor
        {
            get { return null; }
        }

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="sourceFormat">Исходный формат.</param>
        /// <param name="targetFormat">Целевой формат.</param>
        public CompressToPacketConverter(ImageDataFormat sourceFormat, ImageDataFormat targetFormat)
            : base(sourceFormat, targetFormat)
        {}

        /// <summary>
        /// Перенос изображения из источника <paramref name="source"/> в заданную область <paramref name="target"/>
        /// памяти с учетом формата и/или размерности.
        /// </summary>
        /// <param name="source">Исходное изображение.</param>
        /// <param name="target">Указатель на область памяти, куда необходимо перенести данные.</param>
        /// <param name="targetStride">Длинна строки в памяти для сырых данных.</param>
        protected override void ConvertCore(ImageData source, System.IntPtr target, int targetStride)
        {
            // Throws InvalidCastException unless source is a CompressImageData.
            Decompress((CompressImageData)source, target, targetStride);
        }

        private void Decompress(CompressImageData source, System.IntPtr target, int targetStride)
        {
            // Checked before the copy so that nothing is read when no compressor is attached.
            ValidateCompressor();

            var compressDataScan = new byte[source.CompressDataSize];
            // Copies CompressDataSize bytes from unmanaged Scan0 into a managed array so they can
            // be read through a MemoryStream. Scan0 must point to at least that many bytes.
            Marshal.Copy(source.Scan0, compressDataScan, 0, compressDataScan.Length);

            using (var dataStream = new MemoryStream(compressDataScan))
            using (Compressor.Decompress(dataStream))
            {
            }
        }

        private void ValidateCompressor()
        {
            if (Compressor == null) throw new System.InvalidOperationException("Не подключен компрессор");
        }
    }
}
