/*
 * Encodes ImageData into BMP, JPEG or PNG bytes wrapped in a CompressedImage. Compress and
 * CompressAsync both take the current settings from the parameters provider and pass them to
 * CompressCore. CompressCore picks the encoder by format name, and an explicit format argument
 * wins over the configured one. JPEG quality and PNG compression level come from the same
 * settings. Instance lazily builds one shared compressor over ImageCompressorParameters.Defaults.
 */
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Imaging;
using Dalledor.Imaging.Jpeg;
using Dalledor.Imaging.Png;
using JpegImage = Dalledor.Imaging.Jpeg.JpegImage;
using PngImage = Dalledor.Imaging.Png.PngImage;
using System;
using System.IO;
using System.Threading.Tasks;


namespace Recar2.Imaging
{
    public sealed class DalledorImageDataCompressor : IImageCompressor<ImageData>
    {


        public DalledorImageDataCompressor( IParametersProvider<ImageCompressorParameters> parametersSource )
        {
            Verify.Argument.IsNotNull( parametersSource, nameof( parametersSource ) );


            ParametersSource = parametersSource;
        }




        [NotNull]
        private IParametersProvider<ImageCompressorParameters> ParametersSource { get; }





        private static CompressedImage SaveToBmp( ImageData imageData )
        {
            // The initial capacity guesses three bytes per pixel plus room for headers; for
            // example, 640×480 gives 921,800 bytes. The stream still grows if the encoder writes
            // more.
            using ( var ms = new MemoryStream( imageData.Width * imageData.Height * 3 + 200 ) )
            {
                BmpImage.Write( imageData, ms );
                return new CompressedImage( ImageFormats.BMP.Name, ms.ToArray(), imageData.Width, imageData.Height );
            }
        }

        private static CompressedImage SaveToJpeg( ImageData imageData, JpegEncoderOptions options )
        {
            return new CompressedImage( ImageFormats.JPEG.Name, JpegImage.EncodeToArray( imageData, options ), imageData.Width, imageData.Height );
        }

        private static CompressedImage SaveToPng( ImageData imageData, PngEncoderOptions options )
        {
            return new CompressedImage( ImageFormats.PNG.Name, PngImage.EncodeToArray( imageData, options ), imageData.Width, imageData.Height );
        }
        private static CompressedImage CompressCore( ImageCompressorParameters parameters, ImageData imageData, string overrideFormat = null )
        {
            // A null override falls back to the configured format, so Compress(image) on the
            // shared Instance yields JPEG at quality 70.
            var format = overrideFormat ?? parameters.Format;

            if ( StringComparer.OrdinalIgnoreCase.Equals( format, ImageFormats.BMP.Name ) )
            {
                return SaveToBmp( imageData );
            }
            else if ( StringComparer.OrdinalIgnoreCase.Equals( format, ImageFormats.JPEG.Name ) )
            {
                return SaveToJpeg( imageData, new JpegEncoderOptions { Quality = parameters.JpegQuality } );
            }
            else if ( StringComparer.OrdinalIgnoreCase.Equals( format, ImageFormats.PNG.Name ) )
            {
                // The object initializer runs after the constructor, so CompressionLevel ends up
                // as the configured level from the parameters.
                return SaveToPng( imageData, new PngEncoderOptions( 6, InterlaceType.None, CompressionType.Zlib, FilterType.None ) { CompressionLevel = parameters.PngCompressionLevel } );
            }


            // Reached for any name other than BMP, JPEG or PNG, compared without regard to case.
            throw new NotSupportedException( "'" + format + "' format is not supported by this compressor." );
        }



        public CompressedImage Compress( ImageData imageData, string format = null )
        {
            Verify.Argument.IsNotNull( imageData, nameof( imageData ) );

            return CompressCore( ParametersSource.Parameters, imageData, format );
        }

        public Task<CompressedImage> CompressAsync( ImageData imageData, string format = null )
        {
            Verify.Argument.IsNotNull( imageData, nameof( imageData ) );

            // Parameters are read on the calling thread before the task starts, so a settings
            // change made after this call does not affect this encode.
            var parameters = ParametersSource.Parameters;

            return Task.Run( () => CompressCore( parameters, imageData, format ) );
        }


        private static DalledorImageDataCompressor _instance;
        public static DalledorImageDataCompressor Instance
        {
            get
            {
                // Created on first access and returned on every later access.
                return _instance ?? ( _instance = new DalledorImageDataCompressor( Dalledor.AppServices.ParametersSource.Create( ImageCompressorParameters.Defaults ) ) );
            }
        }

    }


}
