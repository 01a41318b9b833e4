/*
 * Saves an image to a file through any image save service. The file is opened according to the
 * save mode, and the service writes the image into the stream.
 */
using Dalledor;
using System.IO;
using System.Threading.Tasks;


namespace Recar2.Imaging
{


    public static class ImageSaveServiceExtensions
    {


        public static async Task SaveImageToFileAsync<T>( this IImageSaveService<T> imageSaveService, T image, string format, string fileName, SaveImageFileMode saveMode = SaveImageFileMode.Overwrite )
        {
            Verify.Argument.IsNotNull( imageSaveService, nameof( imageSaveService ) );
            Verify.Argument.IsNeitherNullNorWhitespace( format, nameof( format ) );
            Verify.Argument.IsNeitherNullNorWhitespace( fileName, nameof( fileName ) );



            // Modes other than these two fall through the switch and write no file.
            switch ( saveMode )
            {
                case SaveImageFileMode.Overwrite:
                    // FileMode.Create replaces an existing file's content, and FileShare.None
                    // keeps others from opening the file during the write.
                    using ( var stream = new FileStream( fileName, FileMode.Create, FileAccess.Write, FileShare.None ) )
                    {
                        await imageSaveService.SaveAsync( image, format, stream ).ConfigureAwait( false );
                    }
                    break;

                case SaveImageFileMode.SaveBothCopies:
                    for ( var suffix = 0 ; true ; ++suffix )
                    {
                        // Suffix 0 tries the name as given; later tries insert " (n)" before the
                        // extension. For example, "C:\img\a.png" is followed by "C:\img\a (1).png"
                        // and then "C:\img\a (2).png".
                        var newFileName = suffix == 0 ? fileName : Path.Combine( Path.GetDirectoryName( fileName ), Path.GetFileNameWithoutExtension( fileName ) ) + string.Format( " ({0})", suffix ) + Path.GetExtension( fileName );

                        if ( File.Exists( newFileName ) )
                        {
                            continue;
                        }


                        try
                        {
                            // CreateNew fails if the file appeared after the Exists check, and the
                            // catch below turns that failure into another try with the next
                            // suffix.
                            using ( var stream = new FileStream( newFileName, FileMode.CreateNew, FileAccess.Write, FileShare.None ) )
                            {
                                await imageSaveService.SaveAsync( image, format, stream ).ConfigureAwait( false );
                                // Leaves the for loop once one copy has been written.
                                break;
                            }
                        }
                        catch ( IOException ex ) when ( ex.HResult == FileAlreadyExistsHResult )
                        {

                        }
                    }
                    break;
            }
        }


        /// <summary>
        /// This is the HResult of the IOException raised when a file to be created already exists.
        /// Only this case is retried; other IO errors propagate.
        /// </summary>
        private const int FileAlreadyExistsHResult = unchecked( (int) 0x80070050u ); // System.IO.IOException: The file already exists.



    }
}
