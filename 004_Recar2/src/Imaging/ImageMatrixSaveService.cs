/*
 * Writes an image matrix to a stream. A matrix that is already a CompressedMatrix has its stored
 * bytes written directly, with no re-encoding. Any other matrix is passed to the compressor, and
 * its encoded bytes are written. Save blocks while SaveAsync awaits the compressor and the stream,
 * but both apply the same argument checks and the same branch.
 */
using Dalledor;
using Dalledor.Imaging;
using System.IO;
using System.Threading.Tasks;


namespace Recar2.Imaging
{


    internal sealed class ImageMatrixSaveService : IImageSaveService<IImageMatrix>
    {


        public ImageMatrixSaveService( IImageCompressor<IImageMatrix> compressor )
        {
            Verify.Argument.IsNotNull( compressor, nameof( compressor ) );

            Compressor = compressor;
        }




        [NotNull]
        private IImageCompressor<IImageMatrix> Compressor { get; }


        public void Save( IImageMatrix imageMatrix, string format, Stream stream )
        {
            Verify.Argument.IsNotNull( imageMatrix, nameof( imageMatrix ) );
            // Empty matrices are rejected up front, so neither branch has to handle one.
            Verify.Argument.IsFalse( imageMatrix.IsEmpty, nameof( imageMatrix ), "Image matrix cannot be empty." );
            Verify.Argument.IsNotNull( stream, nameof( stream ) );
            Verify.Argument.IsTrue( stream.CanWrite, nameof( stream ), "Stream is not writable." );
            if ( format != null ) Verify.Argument.IsNeitherNullNorWhitespace( format, nameof( format ) );

            var compressed = imageMatrix as CompressedMatrix;

            if ( compressed != null )
            {
                // The format argument is ignored here: a JPEG-backed matrix saved with format
                // "PNG" still writes its JPEG bytes.
                stream.Write( compressed.Data, 0, compressed.Data.Length );
            }
            else
            {
                // The format is passed on unchanged, null included.
                var ci = this.Compressor.Compress( imageMatrix, format );
                stream.Write( ci.ImageData, 0, ci.ImageData.Length );
            }
        }

        public async Task SaveAsync( IImageMatrix imageMatrix, string format, Stream stream )
        {
            Verify.Argument.IsNotNull( imageMatrix, nameof( imageMatrix ) );
            Verify.Argument.IsFalse( imageMatrix.IsEmpty, nameof( imageMatrix ), "Image matrix cannot be empty." );
            Verify.Argument.IsNotNull( stream, nameof( stream ) );
            Verify.Argument.IsTrue( stream.CanWrite, nameof( stream ), "Stream is not writeable." );
            if ( format != null ) Verify.Argument.IsNeitherNullNorWhitespace( format, nameof( format ) );

            var compressed = imageMatrix as CompressedMatrix;

            if ( compressed != null )
            {
                await stream.WriteAsync( compressed.Data, 0, compressed.Data.Length ).ConfigureAwait( false );
            }
            else
            {
                // The compressor's task is awaited before the write, so the stream receives only
                // complete encoded data.
                var ci = await this.Compressor.CompressAsync( imageMatrix, format ).ConfigureAwait( false );
                await stream.WriteAsync( ci.ImageData, 0, ci.ImageData.Length ).ConfigureAwait( false );
            }
        }


    }


}
