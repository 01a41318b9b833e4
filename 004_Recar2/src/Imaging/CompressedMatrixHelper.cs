/*
 * Turns an encoded byte array plus a format name into an image matrix. Format names are matched
 * against the names in ImageFormats, ignoring case. BMP bytes are decoded into a ColorMatrix,
 * while JPEG and PNG bytes stay encoded inside a CompressedMatrix tagged with that codec's data
 * format. CreateCompressedMatrix wraps TryCreateCompressedMatrix and turns its null result for
 * unknown formats into an exception.
 */
using Dalledor;
using Dalledor.Imaging;
using Dalledor.Imaging.Jpeg;
using Dalledor.Imaging.Png;
using JpegImage = Dalledor.Imaging.Jpeg.JpegImage;
using PngImage = Dalledor.Imaging.Png.PngImage;
using System;
using System.IO;


namespace Recar2.Imaging
{


    public sealed class CompressedMatrixHelper
    {


        public static IImageMatrix TryCreateCompressedMatrix( string format, byte[] imageData )
        {
            Verify.Argument.IsNotNull( format, nameof( format ) );
            Verify.Argument.IsNotNull( imageData, nameof( imageData ) );

            if ( StringComparer.OrdinalIgnoreCase.Equals( format, ImageFormats.BMP.Name ) )
            {
                // The stream only reads the given array, and it is disposed once loading returns.
                using ( var ms = new MemoryStream( imageData, false ) )
                {
                    return ColorMatrix.LoadFrom( ms );
                }
            }
            else if ( StringComparer.OrdinalIgnoreCase.Equals( format, ImageFormats.JPEG.Name ) )
            {
                // An empty array gives a CompressedMatrix that knows only its data format and
                // holds no data.
                return ( imageData.Length != 0 )
                    ? new CompressedMatrix( imageData, JpegImage.DataFormat )
                    : new CompressedMatrix( JpegImage.DataFormat );
            }
            else if ( StringComparer.OrdinalIgnoreCase.Equals( format, ImageFormats.PNG.Name ) )
            {
                return ( imageData.Length != 0 )
                    ? new CompressedMatrix( imageData, PngImage.DataFormat )
                    : new CompressedMatrix( PngImage.DataFormat );
            }
            else
            {
                // Unknown names such as "GIF" end here with null, and nothing is thrown.
                return null;
            }
        }

        public static IImageMatrix CreateCompressedMatrix( string format, byte[] imageData )
        {
            var result = CompressedMatrixHelper.TryCreateCompressedMatrix( format, imageData );

            if ( result == null )
            {
                throw new NotSupportedException( "Format '" + format + "' is not supported." );
            }

            return result;
        }


    }


}
