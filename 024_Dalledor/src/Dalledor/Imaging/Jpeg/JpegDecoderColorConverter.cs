/*
 * Color converter that passes each conversion to JpegImage.Decode, along with the non-null
 * decoding options given at construction.
 */
using Dalledor.Verify;

namespace Dalledor.Imaging.Jpeg
{
    internal sealed class JpegDecoderColorConverter : BaseColorConverter
    {
        public JpegDecoderColorConverter(ImageDataFormat from, ImageDataFormat to, DecodingOptionsInternal options) : base(from, to)
        {
            Argument.IsNotNull(options, nameof(options));
            Options = options;
        }

        private DecodingOptionsInternal Options { get; }


        protected override void ConvertCore(ImageData source, ImageData target) =>
            JpegImage.Decode(source, target, Options);
    }
}
