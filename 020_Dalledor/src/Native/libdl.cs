/*
 * Binds the Linux dynamic loader so a shared library can be opened, a symbol address looked up in
 * it, and the library closed; the handle from dlopen is passed back into dlsym.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Native {
    [SuppressUnmanagedCodeSecurity]
    static class libdl {

        private const string LibName = "libdl.so.2";

        [DllImport(LibName, CharSet=CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern ModuleHandle dlopen(
            [In][MarshalAs(UnmanagedType.LPStr)] string filename,
            [In][MarshalAs(UnmanagedType.I4)]     int    flags);

        /// <summary>
        /// A null pointer result means the symbol was not found.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr dlsym(
            [In] ModuleHandle handle,
            [In][MarshalAs(UnmanagedType.LPStr)] string symbol);

        /// <summary>
        /// Returns zero on success.
        /// </summary>
        [DllImport(LibName, CharSet=CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int dlclose([In] IntPtr handle);
    }
}
