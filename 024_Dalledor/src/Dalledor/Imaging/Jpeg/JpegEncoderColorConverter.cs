/*
 * Color converter that compresses image data to JPEG through Compress, using the encoding options
 * fixed at construction plus per-call parameters. The plain conversion always uses
 * JpegEncoderOptions.Defaults, while the ICompressor overloads accept any CompressionParameters.
 * The matrix overloads lock the needed matrices, optionally limiting the source to a rectangle.
 * They compress between the locked data and release the locks on return.
 */
using Dalledor.Verify;

namespace Dalledor.Imaging.Jpeg
{
    internal sealed partial class JpegEncoderColorConverter : BaseColorConverter, ICompressor
    {
        private readonly EncodingOptionsInternal _options;

        public JpegEncoderColorConverter(ImageDataFormat from, ImageDataFormat to, EncodingOptionsInternal options) : base(from, to)
        {
            Argument.IsNotNull(options, nameof(options));
            _options = options;
        }

        protected override void ConvertCore(ImageData source, ImageData target)
        {
            Compress(source, target, JpegEncoderOptions.Defaults);
        }

        private static JpegEncoderOptions GetParams(CompressionParameters cparams)
        {
            // A null argument, or parameters of another type, both yield the shared defaults. For
            // example, passing plain CompressionParameters compresses with the Defaults quality.
            return cparams as JpegEncoderOptions ?? JpegEncoderOptions.Defaults;
        }

        public void Convert(ImageData source, ImageData target, CompressionParameters cparams)
        {
            Compress(source, target, GetParams(cparams));
        }

        public void ConvertMatrix(IImageMatrix source, IImageMatrix target, CompressionParameters cparams)
        {
            // The source is locked before the target. Both locks are disposed in reverse order
            // when the method returns, even if Compress throws.
            using var src = source.LockData();
            using var dst = target.LockData();
            Compress(src, dst, GetParams(cparams));
        }

        public void ConvertMatrix(IImageMatrix source, Dalledor.Primitives.Rectangle srcRect, IImageMatrix target, CompressionParameters cparams)
        {
            using var src = source.LockData(srcRect);
            using var dst = target.LockData();
            Compress(src, dst, GetParams(cparams));
        }

        public void ConvertToMatrix(ImageData source, IImageMatrix target, CompressionParameters cparams)
        {
            using var dst = target.LockData();
            Compress(source, dst, GetParams(cparams));
        }

        public void ConvertFromMatrix(IImageMatrix source, ImageData target, CompressionParameters cparams)
        {
            using var src = source.LockData();
            Compress(src, target, GetParams(cparams));
        }

        public void ConvertFromMatrix(IImageMatrix source, Dalledor.Primitives.Rectangle srcRect, ImageData target, CompressionParameters cparams)
        {
            using var src = source.LockData(srcRect);
            Compress(src, target, GetParams(cparams));
        }
    }
}
