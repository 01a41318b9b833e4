namespace Dalledor.Imaging.Jpeg.Native
{
    /// <summary>
    /// jpeglib.h's jpeg_create_compress and jpeg_create_decompress macros: they pass the library
    /// version and the structure size the caller was built with, which the library checks.
    /// </summary>
    internal static partial class jpeglib
    {
        private const int JPEG_LIB_VERSION = 62;

        public static unsafe void jpeg_create_compress(jpeg_compress_struct* cinfo) =>
            jpeg_CreateCompress(cinfo, JPEG_LIB_VERSION, (nuint)sizeof(jpeg_compress_struct));

        public static unsafe void jpeg_create_decompress(jpeg_decompress_struct* cinfo) =>
            jpeg_CreateDecompress(cinfo, JPEG_LIB_VERSION, (nuint)sizeof(jpeg_decompress_struct));
    }
}
