/*
 * Immutable compression settings (output format name, JPEG quality and PNG compression level) with
 * a shared Defaults instance and a nested serializer that stores each value as its own named
 * parameter. Loading reads each value, falls back to the matching default when it is absent, and
 * rebuilds the object through the public constructor, so stored data passes the same argument
 * checks as values from code.
 */
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Storage;

namespace CarControl.Imaging
{
    public sealed class ImageCompressorParameters
    {
        /// <summary>
        /// JPEG at quality 70 and PNG level 7; reading ImageFormats.JPEG here runs the ImageFormats
        /// static constructor first.
        /// </summary>
        public static ImageCompressorParameters Defaults { get; } = new ImageCompressorParameters(ImageFormats.JPEG.Name, 70, 7);

        public static IParametersSerializer<ImageCompressorParameters> Serializer { get; } =
            new ImageCompressorParametersSerializer();

        public ImageCompressorParameters(string format, int jpegQuality, int pngCompressionLevel)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(format, nameof(format));
            // JPEG quality is checked against 1 and 100 and PNG level against 0 and 9. Values read
            // by Load are not clamped, so an out-of-range stored value is rejected here.
            Verify.Argument.IsInRange(1, jpegQuality, 100, nameof(jpegQuality));
            Verify.Argument.IsInRange(0, pngCompressionLevel, 9, nameof(pngCompressionLevel));

            Format = format;
            JpegQuality = jpegQuality;
            PngCompressionLevel = pngCompressionLevel;
        }

        public string Format { get; }

        public int JpegQuality { get; }

        public int PngCompressionLevel { get; }

        private sealed class ImageCompressorParametersSerializer : IParametersSerializer<ImageCompressorParameters>
        {
            /// <summary>
            /// Each property is stored under a parameter named after the property, with its value
            /// in this attribute. Load and Save must keep using the same names, or saved settings
            /// fall back to defaults.
            /// </summary>
            private const string ValueAttributeName = "Value";

            public ImageCompressorParameters Load(IObjectStorageReader reader)
            {
                Verify.Argument.IsNotNull(reader, nameof(reader));

                string format = reader.TryReadParameter(
                    nameof(ImageCompressorParameters.Format),
                    ValueAttributeName,
                    ImageCompressorParameters.Defaults.Format);
                int jpegQuality = reader.TryReadParameter(
                    nameof(ImageCompressorParameters.JpegQuality),
                    ValueAttributeName,
                    ImageCompressorParameters.Defaults.JpegQuality);
                int pngCompressionLevel = reader.TryReadParameter(
                    nameof(ImageCompressorParameters.PngCompressionLevel),
                    ValueAttributeName,
                    ImageCompressorParameters.Defaults.PngCompressionLevel);
                return new ImageCompressorParameters(format, jpegQuality, pngCompressionLevel);
            }

            public void Save(ImageCompressorParameters parameters, IObjectStorageWriter writer)
            {
                Verify.Argument.IsNotNull(parameters, nameof(parameters));
                Verify.Argument.IsNotNull(writer, nameof(writer));

                writer.WriteParameter(
                    nameof(ImageCompressorParameters.Format),
                    ValueAttributeName,
                    parameters.Format);
                writer.WriteParameter(
                    nameof(ImageCompressorParameters.JpegQuality),
                    ValueAttributeName,
                    parameters.JpegQuality);
                writer.WriteParameter(
                    nameof(ImageCompressorParameters.PngCompressionLevel),
                    ValueAttributeName,
                    parameters.PngCompressionLevel);
            }
        }
    }
}
