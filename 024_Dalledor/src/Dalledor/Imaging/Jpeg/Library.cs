using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Dalledor.Imaging.Jpeg.Native;

namespace Dalledor.Imaging.Jpeg
{
    /// <summary>
    /// Native memory for the codec's structures and buffers, and the error manager setup.
    /// </summary>
    internal static unsafe class Library
    {
        /// <summary>
        /// Allocates a zero-filled block for one T; release it with FreeStruct.
        /// </summary>
        public static T* AllocStruct<T>() where T : unmanaged
        {
            var result = (T*)Alloc(sizeof(T));

            Unsafe.InitBlockUnaligned(result, 0, (uint)sizeof(T));

            return result;
        }

        public static void FreeStruct<T>(T* ptr) where T : unmanaged => Free(ptr);

        public static void* Alloc(int size) => (void*)Marshal.AllocHGlobal(size);

        public static void Free(void* ptr)
        {
            if (ptr != null)
                Marshal.FreeHGlobal((IntPtr)ptr);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void CopyMemory(void* source, byte* destination, long length) =>
            Buffer.MemoryCopy(source, destination, length, length);

        /// <summary>
        /// Fills err with the library's defaults, then routes fatal errors to an exception and
        /// messages to the log.
        /// </summary>
        public static jpeg_error_mgr* SetupErrorHandling(jpeg_error_mgr* err)
        {
            jpeglib.jpeg_std_error(err);

            err->error_exit = StaticErrorCallbacks.ThrowExceptionOnErrorPointer;
            err->emit_message = StaticErrorCallbacks.EmitMessageToLogPointer;

            return err;
        }
    }

    internal static partial class StaticErrorCallbacks
    {
        /// <summary>
        /// JMSG_LENGTH_MAX of jerror.h: the buffer format_message writes into.
        /// </summary>
        private const int JMSG_LENGTH_MAX = 200;

        /// <summary>
        /// The text of the last message, through the error manager's format_message.
        /// </summary>
        private static unsafe string? FormatMessage(jpeg_common_struct* cinfo)
        {
            var err = cinfo->err;
            if (err == null || err->format_message == null)
                return null;

            var buffer = stackalloc sbyte[JMSG_LENGTH_MAX];
            buffer[0] = 0;

            ((delegate* unmanaged[Cdecl]<jpeg_common_struct*, sbyte*, void>)err->format_message)(cinfo, buffer);

            return new string(buffer);
        }
    }
}
