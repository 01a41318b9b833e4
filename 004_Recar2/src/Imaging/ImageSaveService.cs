/*
 * Saves ImageData to a file path and takes the format from the file extension when none is given.
 * Save and SaveAsync both hand the work to SaveImageToFileAsync on the shared
 * ImageDataSaveService, which overwrites any existing file. Save waits for that task to finish.
 */
using Dalledor;
using Dalledor.Imaging;
using System;
using System.IO;
using System.Threading.Tasks;


namespace Recar2.Imaging
{


    public sealed class ImageSaveService
    {


        public ImageSaveService()
        {
            this._imageSaveService = ImageDataSaveService.Instance;
        }




        public void Save( ImageData image, string fileName, string format = null )
        {
            Verify.Argument.IsNotNull( image, nameof( image ) );
            Verify.Argument.IsNeitherNullNorWhitespace( fileName, nameof( fileName ) );

            if ( format == null )
            {
                format = GetImageFormat( fileName );
            }


            // The async save runs as a thread-pool task, and Wait blocks until it ends, so
            // failures surface wrapped in an AggregateException.
            Task.Run( async () => await this._imageSaveService.SaveImageToFileAsync( image, format, fileName ) ).Wait();
        }

        public Task SaveAsync( ImageData image, string fileName, string format = null )
        {
            Verify.Argument.IsNotNull( image, nameof( image ) );
            Verify.Argument.IsNeitherNullNorWhitespace( fileName, nameof( fileName ) );

            if ( format == null )
            {
                format = GetImageFormat( fileName );
            }


            return this._imageSaveService.SaveImageToFileAsync( image, format, fileName );
        }


        private static string GetImageFormat( string fileName )
        {
            // The extension is lower-cased, so "PHOTO.PNG" and "photo.png" both match. A name with
            // no extension yields an empty string and reaches the default case.
            var extension = Path.GetExtension( fileName )?.ToLower();
            switch ( extension )
            {
                case ".bmp":
                case ".png":
                // ".jpeg" maps to "JPEG"; ".jpg" maps to the same format.
                case ".jpeg":
                    // Drops the leading dot and upper-cases the rest, so ".png" becomes "PNG",
                    // which matches the format names the compressor checks.
                    return extension.StartsWith( "." ) ? extension.Substring( 1 ).ToUpper() : extension.ToUpper();
                case ".jpg":
                    return "JPEG";
                default:
                    throw new InvalidOperationException("Non supported file format.");
            }
        }


        private readonly IImageSaveService<ImageData> _imageSaveService;


        private static ImageSaveService _instance;
        public static ImageSaveService Instance
        {
            get
            {
                return _instance ?? ( _instance = new ImageSaveService() );
            }
        }


    }


}
