/*
 * Holds one encoded image: its format name, its encoded bytes and its pixel size, all fixed at
 * construction and read-only afterwards.
 */
using Dalledor;


namespace Recar2.Imaging
{


    public sealed class CompressedImage
    {


        /// <summary>
        /// Width and height may be zero, and only negative values are rejected; the byte array is
        /// stored exactly as passed in.
        /// </summary>
        public CompressedImage( string format, byte[] imageData, int width, int height )
        {
            Verify.Argument.IsNeitherNullNorWhitespace( format, nameof( format ) );
            Verify.Argument.IsNotNull( imageData, nameof( imageData ) );
            Verify.Argument.IsNotNegative( width, nameof( width ) );
            Verify.Argument.IsNotNegative( height, nameof( height ) );

            Format = format;
            ImageData = imageData;
            Width = width;
            Height = height;
        }


        [NotNull]
        public string Format { get; }

        [NotNull]
        public byte[] ImageData { get; }

        public int Width { get; }

        public int Height { get; }


    }


}
