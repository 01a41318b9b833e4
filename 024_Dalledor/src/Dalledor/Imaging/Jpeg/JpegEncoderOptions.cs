/*
 * JPEG compression settings with validated Quality (1 to 100, default 90) and BufferSize
 * (positive, default 8192). DctMethod and ColorSpace start at their enum's zero value.
 */
using Dalledor.Imaging.Jpeg.Native;
using Dalledor.Verify;

namespace Dalledor.Imaging.Jpeg
{
    public class JpegEncoderOptions : CompressionParameters
    {
        private int _quality = 90;
        private int _bufferSize = 8192;

        public JpegEncoderOptions() { }

        /// <summary>
        /// A single shared instance: changing its properties changes the fallback settings seen by
        /// every caller of Defaults.
        /// </summary>
        public static JpegEncoderOptions Defaults { get; } = new JpegEncoderOptions();

        public override ImageDataFormat CompressionFormat => JpegImage.DataFormat;

        public int Quality 
        {
            get => _quality; 
            set
            {
                Argument.IsInRange(1, value, 100, nameof(value));
                _quality = value;
            }
        }

        public int BufferSize
        {
            get => _bufferSize;
            set
            {
                Argument.IsPositive(value, nameof(value));
                _bufferSize = value;
            }
        }

        public DctMethod DctMethod { get; set; }

        public ColorSpace ColorSpace { get; set; }
    }
}
