using System;
using System.Runtime.InteropServices;

namespace Dalledor.Imaging.Jpeg.Native
{
    /// <summary>
    /// libjpeg's compression calls that hand data to the destination manager, called through
    /// delegates for the reason jpeglib_reading gives: an exception that a callback or error_exit
    /// throws (a failing stream, say) then reaches the encoder's own catch and finally blocks under
    /// mono. The library's boolean is a C int, and is declared so.
    /// </summary>
    internal static unsafe class jpeglib_writing
    {
        private delegate void StartCompressCall(jpeg_compress_struct* cinfo, int write_all_tables);
        private delegate void CompressCall(jpeg_compress_struct* cinfo);
        private delegate uint WriteScanlinesCall(jpeg_compress_struct* cinfo, byte** scanlines, uint num_lines);

        private static readonly StartCompressCall _startCompress = Bind<StartCompressCall>((IntPtr)jpeglib.jpeg_start_compress);
        private static readonly CompressCall _finishCompress = Bind<CompressCall>((IntPtr)jpeglib.jpeg_finish_compress);
        private static readonly WriteScanlinesCall _writeScanlines = Bind<WriteScanlinesCall>((IntPtr)jpeglib.jpeg_write_scanlines);

        private static T Bind<T>(IntPtr function) where T : Delegate =>
            (T)Marshal.GetDelegateForFunctionPointer(function, typeof(T));

        public static void jpeg_start_compress(jpeg_compress_struct* cinfo, byte write_all_tables) => _startCompress(cinfo, write_all_tables);

        public static void jpeg_finish_compress(jpeg_compress_struct* cinfo) => _finishCompress(cinfo);

        public static uint jpeg_write_scanlines(jpeg_compress_struct* cinfo, byte** scanlines, uint num_lines) => _writeScanlines(cinfo, scanlines, num_lines);
    }
}
