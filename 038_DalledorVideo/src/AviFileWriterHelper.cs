using System;
using System.Globalization;
using System.Runtime.InteropServices;

using Dalledor.Imaging;
using Dalledor.Video.AVI;

namespace Dalledor.Video
{
    /// <summary>
    /// Реализует функцию записи неупакованного видеопотока в AVI-файл.
    /// </summary>
    internal sealed class AviFileWriterHelper
    {
        #region Fields

        /// <summary>
        /// Флаг ключевого кадра, передаваемый при записи в видеопоток.
        /// </summary>
        private const int AVIIF_KEYFRAME = 0x10;

        /// <summary>
        /// Указатель на получаемый файл.
        /// </summary>
        private IntPtr _ppfile = IntPtr.Zero;

        /// <summary>
        /// Указатель на получаемый видеопоток.
        /// </summary>
        private readonly IntPtr _streamPtr;

        private readonly IAviFormatProvider _formatProvider;

        /// <summary>
        /// Признак того, что ресурсы уже высвобождены.
        /// </summary>
        private bool _closed;
        #endregion

        #region Properties

        /// <summary>
        /// Возвращает значение, указывающее, открыт ли файл для записи.
        /// </summary>
        public bool IsOpened
        {
            get { return _ppfile != IntPtr.Zero; }
        }
        #endregion

        #region .ctor

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        /// <param name="fullname">Полный путь к видеофайлу.</param>
        /// <param name="width">Ширина кадра видеопотока.</param>
        /// <param name="height">Высота кадра видеопотока.</param>
        /// <param name="fps">Частота кадров видеопотока.</param>
        /// <param name="formatProvider">Объект, предоставляющий информацию о кодеках AVI.</param>
        public AviFileWriterHelper(string fullname, int width, int height, double fps, IAviFormatProvider formatProvider)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(fullname, "fullname");
            Verify.Argument.IsNotNull(formatProvider, "formatProvider");

            _formatProvider = formatProvider;

            try
            {
                // AVIFileInit is paired with the AVIFileExit in Close. Close runs on every failure
                // below, which keeps the two balanced.
                AVIAPI.AVIFileInit();
                // OF_CREATE creates the file, or truncates it to zero length if it already exists.
                CheckErrorCode(AVIAPI.AVIFileOpen(out _ppfile, fullname, AVIFileMode.OF_WRITE | AVIFileMode.OF_CREATE, IntPtr.Zero));

                var strhdr = _formatProvider.CreateStreamInfo(width, height, fps);
                CheckErrorCode(AVIAPI.AVIFileCreateStream(_ppfile, out _streamPtr, ref strhdr));

                var format = _formatProvider.CreateBIH(width, height);
                // Paletted formats need the palette placed directly after the header, so they take
                // a separate path that builds the combined block.
                CheckErrorCode(_formatProvider.HasPalette ? StreamSetFormatWithPalette(format) : StreamSetFormat(format));
            }
            catch (AviException ex)
            {
                // AVI API failures are rethrown as ArgumentException naming the file. Any other
                // exception propagates unchanged. In both cases whatever was opened is released
                // first.
                Close();
                throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Ошибка создания файла {0}.", fullname), ex);
            }
            catch
            {
                Close();
                throw;
            }
        }
        #endregion

        public IImageMatrix CreatePreferredMatrix()
        {
            return _formatProvider == null ? null : _formatProvider.CreatePreferredMatrix();
        }

        #region Write

        /// <summary>
        /// Записывает очередное изображение в файл.
        /// </summary>
        /// <param name="frameNum">Порядковый номер записываемого кадра.</param>
        /// <param name="matrix">Добавляемое изображение.</param>
        public void Write(int frameNum, IImageMatrix matrix)
        {
            // Write requires an open file.
            Verify.State.IsTrue(IsOpened, "Файл не открыт.");

            var bytes = _formatProvider.GetFrameData(matrix);

            IntPtr alloccoded = IntPtr.Zero;
            try
            {
                // The frame is copied to unmanaged memory for the call, and the finally block
                // frees it whether or not the write succeeds.
                alloccoded = Marshal.AllocHGlobal(bytes.Length);
                Marshal.Copy(bytes, 0, alloccoded, bytes.Length);
                // Each uncompressed frame stands alone, so every frame is flagged as a key frame.
                // frameNum is the sample position, and exactly one sample is written.
                CheckErrorCode((AVIErrorCode)AVIAPI.AVIStreamWrite(_streamPtr, frameNum, 1, alloccoded, bytes.Length, AVIIF_KEYFRAME, 0, 0));
            }
            catch (AviException ex)
            {
                throw new InvalidOperationException("Ошибка сохранения кадра в видеофайл.", ex);
            }
            finally
            {
                if (alloccoded != IntPtr.Zero)
                    Marshal.FreeHGlobal(alloccoded);
            }
        }
        #endregion

        #region Close

        /// <summary>
        /// Закрывает файл и высвобождает занимаемые ресурсы.
        /// </summary>
        public void Close()
        {
            if (_closed)
                return;
            _closed = true;

            // The stream is released before the file that owns it.
            if (_streamPtr != IntPtr.Zero)
                AVIAPI.AVIStreamRelease(_streamPtr);

            if (_ppfile != IntPtr.Zero)
            {
                AVIAPI.AVIFileRelease(_ppfile);
                _ppfile = IntPtr.Zero;
            }

            // Balances the AVIFileInit in the constructor.
            AVIAPI.AVIFileExit();
        }
        #endregion

        #region AVI API Helper Methods

        /// <summary>
        /// Выбрасывает исключение при получении от AVI API ненулевого кода ошибки.
        /// </summary>
        /// <param name="errorCode">Код ошибки.</param>
        private static void CheckErrorCode(AVIErrorCode errorCode)
        {
            if (errorCode != AVIErrorCode.AVIERR_OK)
                throw new AviException(errorCode);
        }

        /// <summary>
        /// Устанавливает формат несжатого видеопотока.
        /// </summary>
        /// <param name="biFormat">Информация о формате видеопотока.</param>
        /// <returns>Код ошибки операции.</returns>
        private AVIErrorCode StreamSetFormat(AVIAPI.BITMAPINFOHEADER biFormat)
        {
            var structSize = Marshal.SizeOf(biFormat);

            IntPtr structPtr = IntPtr.Zero;
            try
            {
                structPtr = Marshal.AllocHGlobal(structSize);
                Marshal.StructureToPtr(biFormat, structPtr, false);
                return AVIAPI.AVIStreamSetFormat(_streamPtr, 0, structPtr, structSize);
            }
            finally
            {
                if (structPtr != IntPtr.Zero)
                    Marshal.FreeHGlobal(structPtr);
            }
        }

        /// <summary>
        /// Устанавливает формат несжатого видеопотока, содержащего палитру.
        /// </summary>
        /// <param name="biFormat">Информация о формате видеопотока.</param>
        /// <returns>Код ошибки операции.</returns>
        private AVIErrorCode StreamSetFormatWithPalette(AVIAPI.BITMAPINFOHEADER biFormat)
        {
            // The block is the header followed by biClrUsed 4-byte palette entries. For 256
            // colours that is the header size plus 1024 bytes.
            var length = Marshal.SizeOf(biFormat) + 4 * (int)biFormat.biClrUsed;
            var bytes = new Byte[length];

            IntPtr structPtr = IntPtr.Zero;
            try
            {
                structPtr = Marshal.AllocHGlobal(Marshal.SizeOf(biFormat));
                Marshal.StructureToPtr(biFormat, structPtr, false);
                // biSize is set by the providers to the marshalled size of the header, so this
                // copies the whole header.
                Marshal.Copy(structPtr, bytes, 0, (int)biFormat.biSize);
            }
            finally
            {
                if (structPtr != IntPtr.Zero)
                    Marshal.FreeHGlobal(structPtr);
            }

            // Entry i holds blue, green and red all equal to i, with the reserved byte 0. This
            // makes each 8-bit pixel value map directly to that grey level.
            for (int i = 0; i < biFormat.biClrUsed; ++i)
            {
                bytes[biFormat.biSize + 4 * i + 0] = (byte)i;
                bytes[biFormat.biSize + 4 * i + 1] = (byte)i;
                bytes[biFormat.biSize + 4 * i + 2] = (byte)i;
                bytes[biFormat.biSize + 4 * i + 3] = 0x00;
            }

            IntPtr constructedPtr = IntPtr.Zero;
            try
            {
                constructedPtr = Marshal.AllocHGlobal(length);
                Marshal.Copy(bytes, 0, constructedPtr, length);
                // The length passed covers both the header and the palette.
                return AVIAPI.AVIStreamSetFormat(_streamPtr, 0, constructedPtr, length);
            }
            finally
            {
                if (constructedPtr != IntPtr.Zero)
                    Marshal.FreeHGlobal(constructedPtr);
            }
        }
        #endregion
    }
}
