using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Dalledor.Imaging;

namespace Dalledor.Video
{
    /// <summary>
    /// Предоставляет возможность записи видеофайлов в формате AVI.
    /// </summary>
    /// <remarks>
    /// В данный момент поддерживается только запись неупакованных видеопотоков (RGB24 и Y8).
    /// </remarks>
    public sealed class AviFileWriter : IDisposable
    {
        #region Fields

        /// <summary>
        /// Частота кадров видеопотока по умолчанию.
        /// </summary>
        private const double DEFAULT_FPS = 25;

        /// <summary>
        /// Полный путь к видеофайлу.
        /// </summary>
        private readonly string _fullname;

        /// <summary>
        /// Объект, написанный на неуправляемом коде, непосредственно выполняющий запись видеофайла.
        /// </summary>
        private AviFileWriterHelper _helper;

        /// <summary>
        /// Счётчик записанных кадров.
        /// </summary>
        private int _frameNum;

        /// <summary>
        /// Width, height and format are taken from the first frame, and every later frame is
        /// compared against them in CheckFormat.
        /// </summary>
        private int _width;

        private int _height;

        private ImageDataFormat _format;

        /// <summary>
        /// Searched in enumeration order. The first provider whose DataFormat equals the frame's
        /// format is used.
        /// </summary>
        private readonly IEnumerable<IAviFormatProvider> _providers;
        #endregion

        #region Properties

        /// <summary>
        /// Возвращает полный путь к видеофайлу.
        /// </summary>
        public string FullName
        {
            get { return _fullname; }
        }

        /// <summary>
        /// Возвращает и задает частоту кадров видеопотока.
        /// </summary>
        public double Fps
        {
            get;
            set;
        }

        /// <summary>
        /// Возвращает значение, указывающее, является ли данный объект высвобожденным.
        /// </summary>
        public bool IsDisposed
        {
            get;
            private set;
        }
        #endregion

        #region .ctor

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        /// <param name="path">Путь к видеофайлу.</param>
        public AviFileWriter(string path, IEnumerable<IAviFormatProvider> supportedProviders)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(path, "path");
            Verify.Argument.IsNotNull(supportedProviders, "supportedProviders");

            _fullname = Path.GetFullPath(path);
            _providers = supportedProviders;
            // Fps is read only when the helper is created on the first Write, so changing it after
            // that does not affect the file being written.
            Fps = DEFAULT_FPS;
        }

        /// <summary>
        /// Высвобождает ресурсы, занимаемые видеофайлом.
        /// </summary>
        public void Dispose()
        {
            // Repeated calls do nothing.
            if (IsDisposed)
                return;

            if (_helper != null)
            {
                _helper.Close();
                _helper = null;
            }

            IsDisposed = true;
        }
        #endregion

        /// <summary>
        /// The helper is created by the first Write, so this needs at least one frame written
        /// before it.
        /// </summary>
        public IImageMatrix CreatePreferredMatrix()
        {
            Verify.State.IsNotDisposed(this, IsDisposed);

            return _helper.CreatePreferredMatrix();
        }

        #region Write

        /// <summary>
        /// Записывает очередное изображение в файл.
        /// </summary>
        /// <param name="matrix">Добавляемое изображение.</param>
        public void Write(IImageMatrix matrix)
        {
            Verify.Argument.IsNotNull(matrix, "matrix");
            Verify.State.IsNotDisposed(this, IsDisposed);

            // The file is created by the first frame because that frame's size and format fix the
            // stream header.
            if (_helper == null)
                CreateHelper(matrix);
            else
                CheckFormat(matrix);
            // Frame indices are 0, 1, 2 and so on, in call order.
            _helper.Write(_frameNum++, matrix);
        }

        private void CreateHelper(IImageMatrix matrix)
        {
            var provider = CreateFormatProvider(matrix.DataFormat);
            _helper = new AviFileWriterHelper(_fullname, matrix.Width, matrix.Height, Fps, provider);
            // These are stored only after the helper is built, so if creation fails, _helper stays
            // null and the next Write tries again.
            _format = matrix.DataFormat;
            _width = matrix.Width;
            _height = matrix.Height;
        }

        private void CheckFormat(IImageMatrix matrix)
        {
            // Format, width and height must all match the first frame. A mismatch throws before
            // anything is written.
            if (!matrix.DataFormat.Equals(_format) || matrix.Width != _width || matrix.Height != _height)
                throw new ArgumentException("Формат добавляемого изображения не соответствует формату данных видеофайла.", "matrix");
        }

        private IAviFormatProvider CreateFormatProvider(ImageDataFormat format)
        {
            Verify.Argument.IsNotNull(format, "format");

            var provider = _providers.FirstOrDefault(fp => fp.DataFormat.Equals(format));

            if (provider == null)
                throw new ArgumentException(String.Format("Неподдерживаемый формат {0}.", format), "format");

            return provider;
        }
        #endregion
    }
}
