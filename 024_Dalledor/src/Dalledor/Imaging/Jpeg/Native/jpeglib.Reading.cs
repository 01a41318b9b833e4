using System;
using System.Runtime.InteropServices;

namespace Dalledor.Imaging.Jpeg.Native
{
    /// <summary>
    /// libjpeg's decompression calls that meet the data, called through delegates. libjpeg reports
    /// bad data through error_exit, which throws; under mono such an exception unwinds through the
    /// native frames only as far as a managed-to-native wrapper, which a delegate call has and a
    /// call through a function pointer (calli) has not. Through these the exception reaches the
    /// decoder's own catch and finally blocks. The library's boolean is a C int, and is declared so.
    /// </summary>
    internal static unsafe class jpeglib_reading
    {
        private delegate int ReadHeaderCall(jpeg_decompress_struct* cinfo, int require_image);
        private delegate int DecompressCall(jpeg_decompress_struct* cinfo);
        private delegate uint ReadScanlinesCall(jpeg_decompress_struct* cinfo, byte** scanlines, uint max_lines);

        private static readonly ReadHeaderCall _readHeader = Bind<ReadHeaderCall>((IntPtr)jpeglib.jpeg_read_header);
        private static readonly DecompressCall _startDecompress = Bind<DecompressCall>((IntPtr)jpeglib.jpeg_start_decompress);
        private static readonly DecompressCall _finishDecompress = Bind<DecompressCall>((IntPtr)jpeglib.jpeg_finish_decompress);
        private static readonly ReadScanlinesCall _readScanlines = Bind<ReadScanlinesCall>((IntPtr)jpeglib.jpeg_read_scanlines);

        private static T Bind<T>(IntPtr function) where T : Delegate =>
            (T)Marshal.GetDelegateForFunctionPointer(function, typeof(T));

        public static int jpeg_read_header(jpeg_decompress_struct* cinfo, byte require_image) => _readHeader(cinfo, require_image);

        public static byte jpeg_start_decompress(jpeg_decompress_struct* cinfo) => (byte)_startDecompress(cinfo);

        public static byte jpeg_finish_decompress(jpeg_decompress_struct* cinfo) => (byte)_finishDecompress(cinfo);

        public static uint jpeg_read_scanlines(jpeg_decompress_struct* cinfo, byte** scanlines, uint max_lines) => _readScanlines(cinfo, scanlines, max_lines);
    }
}
