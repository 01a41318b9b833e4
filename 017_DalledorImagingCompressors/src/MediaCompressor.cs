using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;

namespace Dalledor.Imaging.Compressors
{
    /// <summary>
    /// Базовый класс для любого сжимающего устройства.
    /// </summary>
    public abstract class MediaCompressor : MatrixCompressor, IFileCompressor
    {
        /// <summary>
        /// Получает список возможных расширений.
        /// </summary>
        public virtual string FileExtensions
        {
            get { return _info.FileExtensions; }
        }

        private MediaCompressorInfo InternalCompressInfo
        {
            // The constructor accepts only MediaCompressorInfo, so this cast always succeeds.
            get { return ((MediaCompressorInfo)_info); }
        }
        protected MediaCompressor(MediaCompressorInfo info)
            : base(info)
        {
        }

        /// <summary>
        /// Сжимает изображение.
        /// </summary>
        /// <param name="stream">Поток для записи сжатых данных.</param>
        /// <param name="data">Описание изображения, которое выполнена сжатие.</param>
        public override void Compress(Stream stream, ImageData data)
        {
            Verify.Argument.IsNotNull(data, "data");
            // Already-compressed input is rejected, because only raw pixel formats can be wrapped
            // as a BitmapSource.
            Verify.Argument.IsFalse(data.Format == CompressImageFormat.Compressed, "data", "ImageFormat.Compressed not supported");

            // Reads Height × Stride bytes from Scan0, for example 480 rows × 1920 stride = 921600
            // bytes. Y8 needs the Gray256 palette, and 72 DPI is only metadata.
            var bitmap = BitmapSource.Create(data.Width, data.Height, 72, 72, 
                data.Format.ToWPFPixelFormat(), 
                data.Format == ImageDataFormat.Y8 ? BitmapPalettes.Gray256 : null, 
                data.Scan0, data.Height * data.Stride, data.Stride);

            // A new encoder on every call picks up the current settings, such as JPEG quality.
            var encoder = InternalCompressInfo.CreateEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            encoder.Save(stream);
        }

        /// <summary>
        /// Распаковывает информацию из потока данных и помещает результат в матрицу.
        /// </summary>
        /// <param name="stream">Поток, содержащий сжатые данные.</param>
        /// <param name="matrix">Матрица для распакованного изображения.</param>
        public override void Decompress(Stream stream, IImageMatrix matrix)
        {
            Verify.Argument.IsNotNull(stream, "stream");
            Verify.Argument.IsNotNull(matrix, "matrix");

            var decoder = InternalCompressInfo.CreateDecoder(stream);
            // Only the first frame is decoded. A stream with no frames throws
            // InvalidOperationException.
            var frame = decoder.Frames.First();

            // Rows are packed without padding. For example, 640 pixels at 24 bits give 3 bytes per
            // pixel and a stride of 1920.
            int stride = PixelColorUtils.Reduce(frame.PixelWidth * frame.Format.BitsPerPixel, 8);
            var buffer = new byte[stride * frame.PixelHeight];
            frame.CopyPixels(buffer, stride, 0);

            var converter = ColorSpaceConverter.
                GetConverter<IPackedToPackedColorConverter>(frame.Format.ToImageDataFormat(), matrix.DataFormat);
            converter.ConvertToMatrix(buffer, stride, frame.PixelWidth, frame.PixelHeight, matrix);
        }

        public override ImageData Decompress(Stream stream)
        {
            Verify.Argument.IsNotNull(stream, "stream");

            var decoder = InternalCompressInfo.CreateDecoder(stream);
            var frame = decoder.Frames.First();

            int stride = PixelColorUtils.Reduce(frame.PixelWidth * frame.Format.BitsPerPixel, 8);
            var buffer = new byte[stride * frame.PixelHeight];
            frame.CopyPixels(buffer, stride, 0);

            // The pinned handle passes to CompressorImageData. Until it is freed, the buffer is
            // neither moved nor collected.
            var pinned = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            return new CompressorImageData(pinned, pinned.AddrOfPinnedObject(), frame.PixelWidth, 
                frame.PixelHeight, stride, frame.Format.ToImageDataFormat());
        }


        /// <summary>
        /// Сохраняет содержимое матрицы в поток в формате сжатия.
        /// </summary>
        /// <param name="stream">Поток для записи сжатых данных.</param>
        /// <param name="matrix">Описание изображения, которое выполнена сжатие.</param>
        public virtual void SaveToFile(Stream stream, IImageMatrix matrix)
        {
            Compress(stream, matrix);
        }

        /// <summary>Performs synchronous file creation from specified matrix.</summary>
        /// <param name="file">The name of the creating file.</param>
        /// <param name="matrix">Compressed image matrix</param>
        /// <exception cref="ArgumentNullException"><paramref name="file"/> or <paramref name="matrix"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="file"/> is empty string.</exception>
        /// <exception cref="InvalidOperationException">Binding imageData is empty.</exception>
        public void SaveToFile(string file, IImageMatrix matrix)
        {
            // FileMode.Create overwrites an existing file.
            using (var fs = new FileStream(file, FileMode.Create, FileAccess.Write))
                SaveToFile(fs, matrix);
        }

        /// <summary>
        /// Восстанавливает содержимое изображения из потока.
        /// </summary>
        /// <param name="stream">Поток, содержащий сжатые данные.</param>
        /// <param name="matrix">Содержит распакованное изображение.</param>
        public void LoadFromFile(Stream stream, IImageMatrix matrix)
        {
            Decompress(stream, matrix);
        }
        
        /// <summary>Performs synchronous file loading to stream.</summary>
        /// <param name="file">Полное имя файла, содержащегося в нем, сжатое.</param>
        /// <param name="matrix">Матрица изображения .</param>
        /// <exception cref="ArgumentNullException"><paramref name="file"/> or <paramref name="matrix"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="file"/> is empty string.</exception>
        /// <exception cref="InvalidOperationException">Binding imageData is empty.</exception>
        public void LoadFromFile(string file, IImageMatrix matrix)
        {
            // The file stays open until Decompress returns, so decoders that read on demand can
            // finish.
            using (var fs = new FileStream(file, FileMode.Open, FileAccess.Read))
                LoadFromFile(fs, matrix);
        }
    }
}
