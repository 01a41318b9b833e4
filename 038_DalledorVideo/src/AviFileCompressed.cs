/*
 * Writes frames into a compressed AVI file through AviManager, taking either image matrices or
 * bitmaps. The constructor opens the manager at once. The first frame added creates the video
 * stream and fixes the frame size, and later frames of that size are appended to the stream. A
 * private lock guards the manager and the stream, so AddFrame and Close may be called from
 * different threads, and Close drops both references so that later calls do nothing. Failures
 * while converting, adding, closing or reading the size are logged and swallowed instead of
 * thrown.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.Imaging.GdiPlus;

namespace Dalledor.Video
{
    /// <summary>
    /// Класс AVI-файла, подготовленного для записи сжатого видеопотока
    /// </summary>
    public class AviFileCompressed
    {
        public AviFileCompressed(string filename, double fps, VideoCodecInfo codec)
		{
			_codec = codec;
			_fps = fps;
            _filename = filename;
            lock (_locker)
            {
                _aviManager = new AviManager(_filename, false);
            }
		}

        /// <summary>
        /// The width
        /// </summary>
        private int _width;
        /// <summary>
        /// The height
        /// </summary>
        private int _height;

        /// <summary>
        /// The file size
        /// </summary>
        public long FileSize
        {
            get
            {
                // Stays 0 when the file does not exist yet or reading its length throws, so a
                // missing file and an empty one look the same to callers.
                long fileSize = 0;
                try
                {
                    if (File.Exists(_filename))
                    {
                        FileInfo info = new FileInfo(_filename);
                        fileSize = info.Length;
                    }
                }
                catch(Exception e)
                {
                    Log.Error("AviFileCompressed.FileSize", e);
                }
                
                return fileSize;
            }
        }

        /// <summary>
        /// Конвертирует матрицу в BMP
        /// </summary>
        /// <param name="m">Исходная матрица</param>
        /// <returns>Наборот BMP</returns>
        public static Bitmap MatrixToBmp(IImageMatrix m)
        {
            // Returns null for a null matrix or when any exception occurs, which is logged.
            // AddFrame(IImageMatrix) then passes that null on, and AddFrame(Bitmap) ignores it.
            Bitmap bitmap = null;
            try
            {
                if (m != null)
                {
                    bitmap = m.TryCreateBitmap();
                    if (bitmap.PixelFormat != PixelFormat.Format32bppArgb)
                    {
                        var original = bitmap;
                        // The copy is 32bpp ARGB and sized from the matrix. The intermediate
                        // bitmap is disposed, so only the converted one is returned and it belongs
                        // to the caller.
                        bitmap = bitmap.Clone(new Rectangle(0, 0, m.Width, m.Height), PixelFormat.Format32bppArgb);
                        original.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("AviFileCompressed.MatrixToBMP", e);
            }
            return bitmap;
        }

        public void AddFrame(IImageMatrix matrix)
        {
			// The bitmap is created and owned here and is disposed once the frame is written. A
			// null result is allowed by using.
			using (var bitmap = MatrixToBmp(matrix))
			{
				AddFrame(bitmap);
			}
        }

        /// <summary>
        /// Добавить кадр к файлу
        /// </summary>
        /// <param name="bmp">Кадр</param>
        public void AddFrame(Bitmap bmp)
        {
            // Holds only a clone made by this method, so the finally block disposes it without
            // touching the caller's bitmap.
            Bitmap converted = null;
            try
            {
                lock (_locker)
                {
                    // Close sets the manager to null, so frames that arrive after closing are
                    // dropped silently.
                    if (_aviManager == null) { return; }
                    if (bmp != null)
                    {
                        // Convert to pixel format PixelFormat.Format32bppArgb  if need!
                        if (bmp.PixelFormat != PixelFormat.Format32bppArgb)
                        {
                            // Frames are always written as 32bpp ARGB. A bitmap already in that
                            // format is passed through unchanged, so VideoStream.AddFrame, which
                            // flips the bitmap in place, then works on the caller's own bitmap.
                            bmp = converted = bmp.Clone(new Rectangle(0, 0, bmp.Width, bmp.Height),
                                            PixelFormat.Format32bppArgb);
                        }

                        // The first frame goes to AddVideoStream instead of _aviStream.AddFrame,
                        // and its size is recorded. For example, after a 640x480 first frame, a
                        // later 320x240 frame fails the size check below and is skipped without
                        // logging.
                        if (!_firstBmp)
                        {
                            _aviStream = _aviManager.AddVideoStream(true, _fps, bmp, _codec);
                            _firstBmp = true;
                            _width = bmp.Width;
                            _height = bmp.Height;
                        }
                        else if (_width == bmp.Width && _height == bmp.Height)
                        {
                            _aviStream.AddFrame(bmp);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("AviFileCompressed.AddFrame", e);
            }
            finally
            {
                if (converted != null) { converted.Dispose(); }
            }

        }
        
		/// <summary>
		/// Закрыть файл (после закрытия) изменить его уже невозможно
		/// </summary>
        public void Close()
        {
            try
            {
                lock (_locker)
                {
                    if (_aviManager == null) { return; }
                    _aviManager.Close();
                    // Clearing both references makes a repeated Close, or any later AddFrame,
                    // return early.
                    _aviStream = null;
                    _aviManager = null;
                }
            }
            catch(Exception e)
            {
                Log.Error("AviFileCompressed.Close", e);
            }
        }

		/// <summary>
		/// Указывает на то, что был добавлен первый кадр в этот поток
		/// </summary>
		private bool _firstBmp = false;
        private AviManager _aviManager;
        private VideoStream _aviStream;
        private readonly VideoCodecInfo _codec;
        private readonly double _fps;
        private readonly string _filename;
        /// <summary>
        /// Guards _aviManager, _aviStream, _firstBmp and the recorded size across AddFrame and
        /// Close.
        /// </summary>
        private readonly object _locker = new object();
        private static readonly ILog Log = LogManager.GetCurrentClassLog();
    }


}
