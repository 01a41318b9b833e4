using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Dalledor.Imaging.Compressors
{
    /// <summary>
    /// Класс, описывающий селектор компрессоров.
    /// </summary>
    internal sealed class MatrixCompressorSelector : ICompressorSelector
    {
        /// <summary>
        /// Held by reference, not copied. MultiCompressor passes its own list, so later Register
        /// and Unregister calls are seen here.
        /// </summary>
        private readonly IEnumerable<IMatrixCompressor> _compressors;
        /// <summary>
        /// Header length in bytes. It equals the 16 bytes of Guid.ToByteArray, the compressor tag
        /// written in front of the codec data.
        /// </summary>
        private const int HEADER_SIZE = 0x10;

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="compressors">Список компрессоров.</param>
        public MatrixCompressorSelector(IEnumerable<IMatrixCompressor> compressors)
        {
            Verify.Argument.IsNotNull(compressors, "compressors");

            _compressors = compressors;
        }

        /// <summary>
        /// Получает экземпляр класса компрессора по расширению файла.
        /// </summary>
        /// <param name="fileExtension">Расширение файла.</param>
        /// <returns>Экземпляр класса компрессора.</returns>
        public IFileCompressor GetCompressor(string fileExtension)
        {
            // Only compressors that also implement IFileCompressor are searched, and the first
            // match in list order wins.
            foreach (IFileCompressor compressor in _compressors.OfType<IFileCompressor>())
                if (ContainExtension(fileExtension, compressor.FileExtensions))
                    return compressor;

            throw new CompressorNotFoundException();
        }

        /// <summary>
        /// Получает экземпляр класса компрессора по сжатому потоку данных.
        /// </summary>
        /// <param name="stream">Поток сжатых данных.</param>
        /// <param name="compressor">Компрессор.</param>
        /// <returns>Поток.</returns>
        public Stream GetCompressor(Stream stream, out IMatrixCompressor compressor)
        {
            DetectCompressor(stream, out compressor);
            // Detection leaves the position at the header start, and the returned view begins 16
            // bytes later, at the codec data. The view is built even when no compressor matched.
            return new CompressStream(stream, HEADER_SIZE);
        }
        
        /// <summary>
        /// Записывает заголовок для компрессора в начало потока данных. 
        /// </summary>
        /// <param name="stream">Поток данных.</param>
        /// <param name="info">Информация о компрессоре записываемого потока данных.</param>
        public Stream WriteHeader(Stream stream, CompressorInfo info)
        {
            Verify.Argument.IsNotNull(stream, "stream");
            Verify.Argument.IsTrue(stream.CanWrite, "stream", "Cannot write to this stream.");


            // The position is restored after writing so that CompressStream, which advances
            // HEADER_SIZE from the current position, lands right after the header. The stream must
            // be seekable.
            long savedPosition = stream.Position;
            byte[] guid = info.Guid.ToByteArray();
            stream.Write(guid, 0, guid.Length);
            stream.Position = savedPosition;
            return new CompressStream(stream, HEADER_SIZE);
        }

        /// <summary>
        /// Проверяет сжатый поток данных на соответствие заданному компрессору.
        /// </summary>
        /// <param name="stream">Поток, содержащий сжатые данные.</param>
        /// <param name="info">Информации о компрессоре.</param>
        /// <returns>true - совместимы; false - несовместимы.</returns>
        private bool Validate(Stream stream, CompressorInfo info)
        {
            byte[] guidArray = new byte[HEADER_SIZE];
            stream.Read(guidArray, 0, guidArray.Length);
            // Seeks back so that every probe starts at the header. This requires a seekable
            // stream.
            stream.Position -= guidArray.Length;
            var guid = new Guid(guidArray);

            return info.Guid == guid;
        }
        
        /// <summary>
        /// Проверяет наличие расширения в заданной строке.
        /// </summary>
        /// <param name="ext">Проверяемое расширение.</param>
        /// <param name="extensions">Строка, содержащая возможные расширения.</param>
        /// <returns>true - расширение найдено; false - не найдено.</returns>
        private static bool ContainExtension(string ext, string extensions)
        {
            // Separators are comma, space and semicolon. Leading dots are ignored, and so is case,
            // so ".JPG" matches ".jpeg,.jpg".
            return extensions.Split(',', ' ', ';').Any(s => s.TrimStart('.').
                                        Equals(ext.TrimStart('.'), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Получает экземпляр класса компрессора по потоку данных.
        /// </summary>
        /// <param name="stream">Поток сжатых данных.</param>
        /// <param name="compressor">Компрессор.</param>
        /// <returns>true - компрессор подходящий; false - компрессор не подходящий, либо его вообще не существует.</returns>
        private bool DetectCompressor(Stream stream, out IMatrixCompressor compressor)
        {
            compressor = null;
            CompressorInfo info = DetectCompressorInfo(stream);
            if (info == null) return false;

            // Looks the compressor up by Guid equality and returns the first one with that tag.
            compressor = _compressors.FirstOrDefault(matrixCompressor => matrixCompressor.Info.Equals(info));
            return compressor != null;
        }


        /// <summary>
        /// Считывает информации о компрессоре сжатых данных.
        /// </summary>
        /// <param name="stream">Поток.</param>
        /// <returns>Информация.</returns>
        [CanBeNull]
        private CompressorInfo DetectCompressorInfo(Stream stream)
        {
            Verify.Argument.IsNotNull(stream, "stream");
            Verify.Argument.IsTrue(stream.CanRead, "stream", "Cannot read from this stream.");

            // Probes in list order and returns the first Info whose Guid matches. The stream
            // position is the same afterwards as before.
            foreach (IMatrixCompressor compressor in _compressors)
            {
                if (Validate(stream, compressor.Info))
                    return compressor.Info;
            }

            return null;
        }
    }
}
