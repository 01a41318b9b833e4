using System;
using System.Runtime.InteropServices;

namespace Dalledor.Imaging.Png.Native
{
    /// <summary>
    /// libpng's reading calls that meet the data, called through delegates. libpng reports bad
    /// data through the error callback, which throws; under mono such an exception unwinds through
    /// the native frames only as far as a managed-to-native wrapper, which a delegate call has and
    /// a call through a function pointer (calli) has not. Through these the exception reaches the
    /// decoder's own catch and finally blocks.
    /// </summary>
    internal static unsafe class libpng_reading
    {
        private delegate void StructInfoCall(png_struct* png, png_info* info);
        private delegate void ReadRowCall(png_struct* png, byte* row, byte* display_row);

        private static readonly StructInfoCall _readInfo = Bind<StructInfoCall>((IntPtr)libpng.png_read_info);
        private static readonly StructInfoCall _readUpdateInfo = Bind<StructInfoCall>((IntPtr)libpng.png_read_update_info);
        private static readonly StructInfoCall _readEnd = Bind<StructInfoCall>((IntPtr)libpng.png_read_end);
        private static readonly ReadRowCall _readRow = Bind<ReadRowCall>((IntPtr)libpng.png_read_row);

        private static T Bind<T>(IntPtr function) where T : Delegate =>
            (T)Marshal.GetDelegateForFunctionPointer(function, typeof(T));

        public static void png_read_info(png_struct* png, png_info* info) => _readInfo(png, info);

        public static void png_read_update_info(png_struct* png, png_info* info) => _readUpdateInfo(png, info);

        public static void png_read_end(png_struct* png, png_info* info) => _readEnd(png, info);

        public static void png_read_row(png_struct* png, byte* row, byte* display_row) => _readRow(png, row, display_row);
    }
}
