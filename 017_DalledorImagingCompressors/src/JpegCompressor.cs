namespace Dalledor.Imaging.Compressors
{
    /// <summary>
    /// Класс, описывающий JPEG-компрессор.
    /// </summary>
    public sealed class JpegCompressor : MediaCompressor
    {
        /// <summary>
        /// Конструктор класса JpegCompressor.
        /// </summary>
        public JpegCompressor()
            : base(new JpegCompressorInfo())
        {}

        /// <summary>
        /// Получает или задает коэффициент сжатия JPEG-а. Это значение должно находиться в диапазоне [1-100].
        /// </summary>
        public int QualityLevel
        {
            get { return Info.QualityLevel; }
            // JpegCompressorInfo validates the value. Anything outside 1–100 throws
            // ArgumentOutOfRangeException and leaves the level unchanged.
            set { Info.QualityLevel = value; }
        }

        /// <summary>
        /// Получает информацию о JPEG-компрессоре.
        /// </summary>
        public JpegCompressorInfo Info
        {
            // The cast always succeeds because the constructor supplies a JpegCompressorInfo.
            get { return (JpegCompressorInfo)((IMatrixCompressor)this).Info; }
        }
    }
}
