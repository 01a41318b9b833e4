/*
 * Holds the image compressor's settings: an output format name, a JPEG quality and a PNG
 * compression level. They are checked once in the constructor and read-only afterwards. Defaults
 * supplies JPEG at quality 70 with PNG level 7. Serializer reads and writes the three values as
 * named parameters in object storage, and uses Defaults for any value the storage lacks.
 */
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Storage;


namespace Recar2.Imaging
{


    public sealed class ImageCompressorParameters
    {


        public ImageCompressorParameters( string format, int jpegQuality, int pngCompressionLevel )
        {
            Verify.Argument.IsNeitherNullNorWhitespace( format, nameof( format ) );
            // Ranges are inclusive: quality runs from 1 to 100 and the PNG level from 0 to 9, so a
            // quality of 0 or a level of 10 is rejected.
            Verify.Argument.IsInRange( 1, jpegQuality, 100, nameof( jpegQuality ) );
            Verify.Argument.IsInRange( 0, pngCompressionLevel, 9, nameof( pngCompressionLevel ) );

            Format = format;
            JpegQuality = jpegQuality;
            PngCompressionLevel = pngCompressionLevel;
        }




        public string Format { get; }

        public int JpegQuality { get; }

        public int PngCompressionLevel { get; }

        public static ImageCompressorParameters Defaults { get; } = new ImageCompressorParameters( ImageFormats.JPEG.Name, 70, 7 );

        public static IParametersSerializer<ImageCompressorParameters> Serializer { get; } = new ImageCompressorParametersSerializer();


        private sealed class ImageCompressorParametersSerializer : IParametersSerializer<ImageCompressorParameters>
        {


            private const string ValueAttributeName = "Value";


            public ImageCompressorParameters Load( IObjectStorageReader reader )
            {
                Verify.Argument.IsNotNull( reader, nameof( reader ) );

                // Each setting is read by its property name from the "Value" attribute. A missing
                // setting falls back to the matching Defaults value, so an empty storage loads
                // JPEG, 70, 7.
                var format = reader.TryReadParameter( nameof( Format ), ValueAttributeName, ImageCompressorParameters.Defaults.Format );

                var jpegQuality = reader.TryReadParameter( nameof( JpegQuality ), ValueAttributeName, ImageCompressorParameters.Defaults.JpegQuality );

                var pngCompressionLevel = reader.TryReadParameter( nameof( PngCompressionLevel ), ValueAttributeName, ImageCompressorParameters.Defaults.PngCompressionLevel );


                // Stored values pass through the constructor checks, so a stored quality of 150
                // makes Load fail instead of returning out-of-range settings.
                return new ImageCompressorParameters( format, jpegQuality, pngCompressionLevel );
            }

            public void Save( ImageCompressorParameters parameters, IObjectStorageWriter writer )
            {
                Verify.Argument.IsNotNull( parameters, nameof( parameters ) );
                Verify.Argument.IsNotNull( writer, nameof( writer ) );

                // The names written here match those read in Load, so a saved set loads back
                // unchanged.
                writer.WriteParameter( nameof( Format ), ValueAttributeName, parameters.Format );

                writer.WriteParameter( nameof( JpegQuality ), ValueAttributeName, parameters.JpegQuality );

                writer.WriteParameter( nameof( PngCompressionLevel ), ValueAttributeName, parameters.PngCompressionLevel );
            }


        }


    }


}
