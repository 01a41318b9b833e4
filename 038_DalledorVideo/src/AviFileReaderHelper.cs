/*
 * Opens an AVI file through the Video for Windows API and decodes single frames of its first video
 * stream into image matrices. The constructor starts the library, opens the file, takes the frame
 * count and size from the file header, opens video stream 0, reads that stream's info and
 * BITMAPINFOHEADER format, and selects a format provider. Close undoes these steps in reverse
 * order. Read asks the stream for one frame's byte size, reads the frame into an unmanaged buffer,
 * lets the provider wrap that buffer, and converts it into the target matrix with a
 * ColorSpaceConverter. CheckErrorCode turns API error codes into AviException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Runtime.InteropServices;
using Dalledor.Imaging;
using Dalledor.Video.AVI;


namespace Dalledor.Video
{
    /// <summary>
    /// Вспомогательный класс для работы с AVI-файлом
    /// </summary>
    internal sealed class AviFileReaderHelper
    {
        public Type PreferredMatrixType => _formatProvider.PreferredMatrixType;

        public AviFileReaderHelper(string fullname, IEnumerable<IAviFormatProvider> supportProviders)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(fullname, "fullname");
            Verify.Argument.IsNotNull(supportProviders, "supportProviders");

            _supportProviders = supportProviders;

            // Создает Windows-объект, предназначенный для работы с файлом
            AVIAPI.AVIFileInit();

            try
            {
                // Открывает файл
                CheckErrorCode(AVIAPI.AVIFileOpen(out _ppfile, fullname, AVIFileMode.OF_SHARE_DENY_WRITE, IntPtr.Zero));
                AVIAPI.AVIFILEINFO fileInfo = new AVIAPI.AVIFILEINFO();
                // The frame count, width and height below come from this file-level header, not
                // from the stream, and stay fixed for the helper's lifetime.
                CheckErrorCode(AVIAPI.AVIFileInfo(_ppfile, ref fileInfo, Marshal.SizeOf(fileInfo)));

                // size/dimensions of a video frame
                _count = (int)fileInfo.dwLength;
                _width = (int)fileInfo.dwWidth;
                _height = (int)fileInfo.dwHeight;

                // Открывает первый видеопоток
                CheckErrorCode(AVIAPI.AVIFileGetStream(_ppfile, out _streamPtr, FssType.streamtypeVIDEO, 0));

                // Получаем инфо о потоке
                AVIAPI.AVISTREAMINFO si = new AVIAPI.AVISTREAMINFO();
                CheckErrorCode(AVIAPI.AVIStreamInfo(_streamPtr, ref si, Marshal.SizeOf(si)));
                
                // Получаем инфо о формате потока
                AVIAPI.BITMAPINFOHEADER bih = new AVIAPI.BITMAPINFOHEADER();
                // format_size tells the API how many bytes of header structure it may fill.
                int format_size = Marshal.SizeOf(bih);
                AVIAPI.AVIStreamReadFormat(_streamPtr, 0,  ref bih, ref format_size);

                // Throws NotSupportedException when no provider accepts the stream; that exception
                // passes through the general catch below unchanged.
                _formatProvider = CreateFormatProvider(si, bih);
            }
            catch (AviException e)
            {
                // Handles and the library session opened so far are released first, so a failed
                // constructor leaves nothing open; only API errors are rewrapped as
                // ArgumentException naming the file.
                Close();
                throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "Ошибка открытия файла {0}.", fullname), e);
            }
            catch
            {
                // Случилась ошибка, подчищаем пыль за собой
                Close();
                // Other exceptions, such as NotSupportedException from provider selection, are
                // rethrown unchanged after cleanup.
                throw;
            }
        } // AviFileReaderHelper

        public IImageMatrix CreatePreferredMatrix()
        {
            // Null when no provider was chosen; otherwise the provider decides which matrix suits
            // its data format.
            return _formatProvider?.CreatePreferredMatrix();
        }

        /// <summary>
        /// Определяет число кадров в файле
        /// </summary>
        /// <returns>Количество кадров в файле</returns>
        public int GetFrameCount()
		{
			return _count;
		}

        /// <summary>
        /// Нарисовать указанный кадр на матрице
        /// </summary>
        /// <param name="matrix">Матрица пикселей</param>
        /// <param name="position">Номер кадра</param>
        /// <param name="cparams">Параметры декомпрессии</param>
        public void Read(IImageMatrix matrix, int position, CompressionParameters cparams)
        {
            // Вычисляем длину одного кадра
            int requiredSize;
            // With a null buffer and zero size, the call only reports the frame's byte size in
            // requiredSize. The second read below then fills a buffer of exactly that size.
            CheckErrorCode(AVIAPI.AVIStreamRead(_streamPtr, position, 1, IntPtr.Zero, 0, out requiredSize, out int _));
            IntPtr hBuffer = IntPtr.Zero;
            try
            {
                // Получаем сам кадр
                hBuffer = Marshal.AllocHGlobal(requiredSize);
                CheckErrorCode(AVIAPI.AVIStreamRead(_streamPtr, position, 1, hBuffer, requiredSize, out int _, out int _));
                // The image data is built over hBuffer and disposed when this using block ends,
                // which is before the finally block frees the buffer.
                using (var imageData = _formatProvider.CreateImageData(hBuffer, _width, _height, requiredSize))
                {
                    // The compressor converter is used only when the target is a CompressedMatrix
                    // and parameters are given. Otherwise the plain converter for the provider's
                    // and the matrix's data formats is used, and cparams is ignored.
                    if (matrix is CompressedMatrix && cparams != null)
                    {
                        ColorSpaceConverter.GetConverter<ICompressor>(
                                _formatProvider.DataFormat,
                                matrix.DataFormat)
                            .ConvertToMatrix(
                                imageData,
                                matrix,
                                cparams);
                    }
                    else
                    {
                        ColorSpaceConverter
                            .GetConverter(
                                _formatProvider.DataFormat,
                                matrix.DataFormat)
                            .ConvertToMatrix(
                                imageData,
                                matrix);
                    }
                    
                }
            }
            finally
            {
                if (hBuffer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(hBuffer);
                }
            }
        } // Read

        /// <summary>
        /// Releases resources in the reverse order of opening, the stream before the file, then
        /// ends the library session begun by AVIFileInit. Zeroing each handle keeps a release from
        /// happening twice.
        /// </summary>
        public void Close()
		{
			// Закрываем видеопоток
			if (_streamPtr != IntPtr.Zero)
			{
				AVIAPI.AVIStreamRelease(_streamPtr);
				_streamPtr = IntPtr.Zero;
			}

			// Закрываем файл
			if (_ppfile != IntPtr.Zero)
			{
				AVIAPI.AVIFileRelease(_ppfile);
				_ppfile = IntPtr.Zero;
			}

            // Деиницилизируем Windows-объект
			AVIAPI.AVIFileExit();
		} // Close

        private IAviFormatProvider CreateFormatProvider(AVIAPI.AVISTREAMINFO si, AVIAPI.BITMAPINFOHEADER bih)
        {
            // The order of the providers matters: the first one whose IsSupported accepts the
            // stream info and format header wins.
            var fp = _supportProviders.FirstOrDefault(p => p.IsSupported(si, bih));
            if (fp == null)
            {
                throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Формат '{0} не поддерживается.'", FourCC.ToText(si.fccHandler)));
            }
            return fp;
        }

        /// <summary>
        /// Укоротитель для проверки результирующего кода на ошибку
        /// </summary>
        /// <param name="errorCode">Контролируемый код</param>
        private static void CheckErrorCode(AVIErrorCode errorCode)
        {
            // Any code other than AVIERR_OK throws, and the constructor maps that exception to
            // ArgumentException.
            if (errorCode != AVIErrorCode.AVIERR_OK)
            {
                throw new AviException(errorCode);
            }
        }

        private readonly IEnumerable<IAviFormatProvider> _supportProviders;
        private IntPtr _ppfile;
        private IntPtr _streamPtr;
        private readonly IAviFormatProvider _formatProvider;
        private readonly int _count;
        private readonly int _width;
        private readonly int _height;
    }
}
