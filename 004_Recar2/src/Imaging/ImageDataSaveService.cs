/*
 * Writes an ImageData to a stream in one of two ways. Images whose data format is the native raw
 * compact-rows type are copied out of unmanaged memory and written without encoding. All other
 * images go through the compressor, and the encoded bytes are written. Save and SaveAsync apply
 * the same checks and take the same branch; they differ only in blocking versus awaited
 * compression and writing. Instance pairs one shared service with the shared
 * DalledorImageDataCompressor.
 */
using Dalledor;
using Dalledor.Imaging;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;


namespace Recar2.Imaging
{


    internal sealed class ImageDataSaveService : IImageSaveService<ImageData>
    {


        public ImageDataSaveService( IImageCompressor<ImageData> compressor )
        {
            Verify.Argument.IsNotNull( compressor, nameof( compressor ) );

            Compressor = compressor;
        }




        [NotNull]
        private IImageCompressor<ImageData> Compressor { get; }


        public void Save( ImageData imageData, string format, Stream stream )
        {
            Verify.Argument.IsNotNull( imageData, nameof( imageData ) );
            // A width or height of zero or less is rejected before anything is written, so the
            // stream is left untouched on such input.
            Verify.Argument.IsFalse( imageData.Width <= 0 || imageData.Height <= 0, nameof( imageData ), "Image cannot be empty." );
            Verify.Argument.IsNotNull( stream, nameof( stream ) );
            Verify.Argument.IsTrue( stream.CanWrite, nameof( stream ), "Stream is not writable." );
            // A null format is allowed and is passed on to the compressor, while an empty or blank
            // string is rejected.
            if ( format != null ) Verify.Argument.IsNeitherNullNorWhitespace( format, nameof( format ) );

            if ( imageData.Format.FormatType == ImageDataFormatType.NativeRawByteContinuousCompactRowsArray )
            {
                // The copy size is the stride of the first slice, and the format argument plays no
                // part on this branch.
                var array = new byte[ imageData.Slice0.Stride ];
                // Marshal.Copy reads from the unmanaged pointer into a managed array, because
                // Stream.Write only accepts arrays.
                Marshal.Copy( imageData.Slice0.Pointer, array, 0, array.Length );
                stream.Write( array, 0, array.Length );
            }
            else
            {
                var compressedImage = this.Compressor.Compress( imageData, format );
                stream.Write( compressedImage.ImageData, 0, compressedImage.ImageData.Length );
            }
        }

        public async Task SaveAsync( ImageData imageData, string format, Stream stream )
        {
            Verify.Argument.IsNotNull( imageData, nameof( imageData ) );
            Verify.Argument.IsFalse( imageData.Width <= 0 || imageData.Height <= 0, nameof( imageData ), "Image cannot be empty." );
            Verify.Argument.IsNotNull( stream, nameof( stream ) );
            Verify.Argument.IsTrue( stream.CanWrite, nameof( stream ), "Stream is not writeable." );
            if ( format != null ) Verify.Argument.IsNeitherNullNorWhitespace( format, nameof( format ) );


            if ( imageData.Format.FormatType == ImageDataFormatType.NativeRawByteContinuousCompactRowsArray )
            {
                var array = new byte[ imageData.Slice0.Stride ];
                Marshal.Copy( imageData.Slice0.Pointer, array, 0, array.Length );
                // ConfigureAwait(false) lets the method continue on any thread rather than
                // returning to the caller's context.
                await stream.WriteAsync( array, 0, array.Length ).ConfigureAwait( false );

            }
            else
            {
                var compressedImage = await this.Compressor.CompressAsync( imageData, format ).ConfigureAwait( false );
                await stream.WriteAsync( compressedImage.ImageData, 0, compressedImage.ImageData.Length ).ConfigureAwait( false );
            }
        }


        private static ImageDataSaveService _instance;
        public static ImageDataSaveService Instance
        {
            get
            {
                return _instance ?? ( _instance = new ImageDataSaveService( DalledorImageDataCompressor.Instance ) );
            }
        }

    }


}
