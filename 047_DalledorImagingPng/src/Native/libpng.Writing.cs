using System;
using System.Runtime.InteropServices;

namespace Dalledor.Imaging.Png.Native
{
    /// <summary>
    /// libpng's writing calls that hand data to the write callback, called through delegates for
    /// the reason libpng_reading gives: an exception that the callback or the error callback throws
    /// (a failing stream, say) then reaches the encoder's own catch and finally blocks under mono.
    /// </summary>
    internal static unsafe class libpng_writing
    {
        private delegate void StructInfoCall(png_struct* png, png_info* info);
        private delegate void WriteRowCall(png_struct* png, byte* row);

        private static readonly StructInfoCall _writeInfo = Bind<StructInfoCall>((IntPtr)libpng.png_write_info);
        private static readonly StructInfoCall _writeEnd = Bind<StructInfoCall>((IntPtr)libpng.png_write_end);
        private static readonly WriteRowCall _writeRow = Bind<WriteRowCall>((IntPtr)libpng.png_write_row);

        private static T Bind<T>(IntPtr function) where T : Delegate =>
            (T)Marshal.GetDelegateForFunctionPointer(function, typeof(T));

        public static void png_write_info(png_struct* png, png_info* info) => _writeInfo(png, info);

        public static void png_write_end(png_struct* png, png_info* info) => _writeEnd(png, info);

        public static void png_write_row(png_struct* png, byte* row) => _writeRow(png, row);
    }
}
