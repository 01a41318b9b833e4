using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Dalledor.Setup;

namespace Dalledor.Imaging.Compressors
{
    /// <summary>
    /// Класс, описывающий объединенный компрессор.
    /// </summary>
    public sealed class MultiCompressor : MatrixCompressor
    {
        /// <summary>
        /// Private copy of the compressors given to the constructor, shared by reference with
        /// _selector.
        /// </summary>
        private readonly List<IMatrixCompressor> _compressors;
        
        [CanBeNull]
        private IMatrixCompressor _defaultCompressor;

        private readonly ICompressorSelector _selector;

        /// <summary>
        /// Событие, возникающее при изменении компрессатора по умолчанию.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2211:NonConstantFieldsShouldNotBeVisible")]
        public event EventHandler DefaultCompressorChanged;

        /// <summary>
        /// The base class holds the MultiCompressorInfo passed by the constructor, so this cast
        /// always succeeds.
        /// </summary>
        private MultiCompressorInfo Info
        {
            get { return (MultiCompressorInfo)_info; }
        }

        /// <summary>
        /// Получает или задает компрессор по умолчанию.
        /// </summary>
        [CanBeNull]
        public IMatrixCompressor DefaultCompressor
        {
            get { return _defaultCompressor; }
            set
            {
                // Interface comparison is by reference. Assigning the current instance again
                // raises no event.
                if (_defaultCompressor == value)
                    return;

                _defaultCompressor = value;
                EventHandler handler = DefaultCompressorChanged;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Получает вложенные компрессоры.
        /// </summary>
        public IEnumerable<IMatrixCompressor> InnerCompressors
        {
            get { return _compressors; }
        }

        /// <summary>
        /// Конструктор класса MultiCompressor.
        /// </summary>
        public MultiCompressor()
            : this(Enumerable.Empty<IMatrixCompressor>())
        {}


        /// <summary>
        /// Конструктор класса MultiCompressor.
        /// </summary>
        /// <param name="compressors">Список компрессоров.</param>
        public MultiCompressor(params IMatrixCompressor[] compressors)
            : this(compressors.AsEnumerable())
        {}

        /// <summary>
        /// Конструктор класса MultiCompressor.
        /// </summary>
        /// <param name="compressors">Список компрессоров.</param>
        public MultiCompressor(IEnumerable<IMatrixCompressor> compressors)
            : base(new MultiCompressorInfo())
        {
            Verify.Argument.IsNotNull(compressors, "compressors");

            // Copied into a list so that Register and Unregister can change it without touching
            // the caller's sequence.
            _compressors = compressors.ToList();
            // Built over the same list, so it sees later registrations.
            _selector = new MatrixCompressorSelector(_compressors);
            // The first given compressor becomes the default. If none is given the default is
            // null, and the Compress overloads without a compressor then throw
            // CompressorNotFoundException.
            _defaultCompressor = compressors.FirstOrDefault();

            // Links the info back to this instance, which its SaveState and LoadState need.
            Info.SetCompressor(this);
        }
        
        /// <summary>
        /// Сжимает изображения.
        /// </summary>
        /// <param name="stream">Поток для записи сжатых данных.</param>
        /// <param name="imageData">Описание изображения, которое выполнена сжатие.</param>
        /// <exception cref="ArgumentException">Argument is null.</exception> 
        /// <exception cref="CompressorNotFoundException">Compressor not found</exception> 
        public override void Compress(Stream stream, ImageData imageData)
        {
            if (_defaultCompressor == null)
                throw new CompressorNotFoundException("Не задан компрессор по умолчанию");

            Compress(stream, imageData, _defaultCompressor);
        }

        /// <summary>
        /// Сжимает информации в вместилища.
        /// </summary>
        /// <param name="stream">Поток для записи сжатых данных.</param>
        /// <param name="matrix">Изображение.</param>
        /// <exception cref="ArgumentNullException">One of the parameters is null.</exception>
        /// <exception cref="CompressorNotFoundException">Compressor not found</exception> 
        public override void Compress(Stream stream, IImageMatrix matrix)
        {
            if(_defaultCompressor == null)
                throw new CompressorNotFoundException("Не задан компрессор по умолчанию");

            Compress(stream, matrix, _defaultCompressor);
        }
        
        /// <summary>
        /// Распаковывает информации о изображении.
        /// </summary>
        /// <param name="stream">Поток данных.</param>
        /// <param name="matrix">Содержит распакованное изображение.</param>
        /// <exception cref="ArgumentException">Argument is null.</exception> 
        /// <exception cref="CompressorNotFoundException">Compressor not found</exception> 
        public override void Decompress(Stream stream, IImageMatrix matrix)
        {
            IMatrixCompressor compressor;
            // Reads the 16-byte Guid header to choose the decoder, and the returned stream starts
            // after the header. A stream without a matching header throws
            // CompressorNotFoundException.
            Stream need = _selector.GetCompressor(stream, out compressor);
            if (compressor == null) throw new CompressorNotFoundException();

            compressor.Decompress(need, matrix);
        }
        
        /// <summary>
        /// Распаковывает информацию об изображении из потока.
        /// </summary>
        /// <param name="stream">Поток, содержащий сжатые данные.</param>
        /// <returns>Распакованное изображение.</returns>
        /// <exception cref="ArgumentException">Argument is null.</exception>
        /// <exception cref="CompressorNotFoundException">Compressor not found</exception> 
        /// <exception cref="IOException">Stream is corrupted</exception>
        public override ImageData Decompress(Stream stream)
        {
            IMatrixCompressor compressor;
            // Same header detection as above. The chosen compressor reads from the byte after the
            // Guid.
            Stream need = _selector.GetCompressor(stream, out compressor);
            if (compressor == null) throw new CompressorNotFoundException();

            return compressor.Decompress(need);
        }

        /// <summary>
        /// Создает элемент управления для настройки данного компрессора.
        /// </summary>
        /// <returns>Элемент управления для конфигурации.</returns>
        public override ISetupControl CreateSetup()
        {
            return new MultiCompressorSetupControl(this);
        }

        /// <summary>
        /// Регистрирует компрессор в объединенном сжимающем устройстве.
        /// </summary>
        /// <param name="compressor">Компрессор.</param>
        public void Register(IMatrixCompressor compressor)
        {
            Verify.Argument.IsNotNull(compressor, "compressor");
            
            // Duplicates are detected by Info equality, which compares Guids, not by instance.
            if(_compressors.Exists(matrixCompressor => matrixCompressor.Info.Equals(compressor.Info)))
                throw new ArgumentException("Компрессор данного типа уже зарегистрирован", "compressor");

            _compressors.Add(compressor);
        }

        /// <summary>
        /// Регистрирует компрессор в объединенном сжимающем устройстве и устанавливает компрессором по умолчанию.
        /// </summary>
        /// <param name="compressor">Компрессор.</param>
        public void RegisterAndSetDefault(IMatrixCompressor compressor)
        {
            Register(compressor);
            // Assigns the field rather than DefaultCompressor, so DefaultCompressorChanged is not
            // raised.
            _defaultCompressor = compressor;
        }
        
        /// <summary>
        /// Удаляет компрессор из объединенного сжимающего устройства.
        /// </summary>
        /// <param name="compressor">Компрессор.</param>
        public void Unregister(IMatrixCompressor compressor)
        {
            Verify.Argument.IsNotNull(compressor, "compressor");
            // Uses the list's default equality for the instance. A compressor that is not present
            // is ignored.
            _compressors.Remove(compressor);
        }

        /// <summary>
        /// Выполняет сжатие массива данных и помещает результат в поток компрессором <paramref name="compressor"/>.
        /// </summary>
        /// <param name="stream">Поток для записи сжатых данных.</param>
        /// <param name="matrix">Буфер, содержащий исходное изображение.</param>
        /// <param name="compressor">Компрессор, используемый для сжатия данных.</param>
        /// <exception cref="ArgumentNullException">One of the parameters is null.</exception>
        public void Compress(Stream stream, IImageMatrix matrix, IMatrixCompressor compressor)
        {
            Verify.Argument.IsNotNull(compressor, "compressor");

            // Output layout is the 16-byte Guid of the chosen compressor followed by that
            // compressor's data. Decompress depends on this layout.
            Stream need = _selector.WriteHeader(stream, compressor.Info);
            compressor.Compress(need, matrix);
        }

        /// <summary>
        /// Выполняет сжатие буфера данных <paramref name="imageData"/>и помещает результат в поток компрессором <paramref name="compressor"/>.
        /// </summary>
        /// <param name="stream">Поток для записи сжатых данных.</param>
        /// <param name="imageData">Буфер, содержащий исходное изображение.</param>
        /// <param name="compressor">Компрессор, используемый для сжатия данных.</param>
        /// <exception cref="ArgumentNullException">One of the parameters is null.</exception>
        public void Compress(Stream stream, ImageData imageData, IMatrixCompressor compressor)
        {
            Verify.Argument.IsNotNull(compressor, "compressor");

            Stream need = _selector.WriteHeader(stream, compressor.Info);
            compressor.Compress(need, imageData);
        }

        /// <summary>
        /// Выполняет запись сжатого буфера в файл.
        /// </summary>
        /// <param name="file">Полное имя создаваемого файла.</param>
        /// <param name="matrix">Буфер.</param>
        public void SaveToFile(string file, IImageMatrix matrix)
        {
            // The value is null when no default is set or the default is not an IFileCompressor.
            // The overload below then rejects it.
            SaveToFile(file, matrix, _defaultCompressor as IFileCompressor);
        }
        
        /// <summary>
        /// Выполняет запись сжатого буфера в файл.
        /// </summary>
        /// <param name="file">Полное имя создаваемого файла.</param>
        /// <param name="matrix">Буфер.</param>
        /// <param name="compressor">Компрессор, используемый для записи данных.</param>
        /// <exception cref="ArgumentNullException"><paramref name="file"/> or <paramref name="compressor"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="file"/> is empty string.</exception>
        /// <exception cref="InvalidOperationException">Binding imageData is empty.</exception>
        public void SaveToFile(string file, IImageMatrix matrix, IFileCompressor compressor)
        {
            Verify.Argument.IsNotNull(compressor, "compressor");
            // Files are written by the compressor itself, without the Guid header. LoadFromFile
            // picks the decoder by extension instead.
            compressor.SaveToFile(file, matrix);
        }

        /// <summary>
        /// Выполняет распаковку буфера из файла.
        /// </summary>
        /// <param name="file">Полное имя файла-источника.</param>
        /// <param name="matrix">Буфер.</param>
        /// <exception cref="ArgumentNullException"><paramref name="file"/> is null.</exception>
        /// <exception cref="IOException">File is corrupt.</exception>
        /// <exception cref="FileNotFoundException">File not found.</exception>
        public void LoadFromFile(string file, IImageMatrix matrix)
        {
            string ext = Path.GetExtension(file);
            // Throws CompressorNotFoundException when no file compressor lists the extension.
            var compressor = _selector.GetCompressor(ext);

            compressor.LoadFromFile(file, matrix);
        }

        /// <summary>
        /// Выполняет распаковку буфера из файла.
        /// </summary>
        /// <param name="stream">Поток, содержащий сжатые данные.</param>
        /// <param name="compressor">Компрессор, используемый для восстановления данных.</param>
        /// <param name="matrix">Буфер.</param>
        /// <exception cref="ArgumentNullException"><paramref name="stream"/>, <paramref name="compressor"/> is null.</exception>
        /// <exception cref="IOException">File is corrupt.</exception>
        public void LoadFromFile(Stream stream, IFileCompressor compressor, IImageMatrix matrix)
        {
            compressor.LoadFromFile(stream, matrix);
        }

        /// <summary>
        /// Выполняет распаковку буфера из файла.
        /// </summary>
        /// <param name="file">Полное имя файла-источника.</param>
        /// <param name="compressor">Компрессор, используемый для восстановления данных.</param>
        /// <param name="matrix">Буфер.</param>
        /// <exception cref="ArgumentNullException"><paramref name="file"/>, <paramref name="compressor"/> is null.</exception>
        /// <exception cref="IOException">File is corrupt.</exception>
        /// <exception cref="FileNotFoundException">File not found.</exception>
        public void LoadFromFile(string file, IFileCompressor compressor, IImageMatrix matrix)
        {
            compressor.LoadFromFile(file, matrix);
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return _info.Name;
        }
    }
}
