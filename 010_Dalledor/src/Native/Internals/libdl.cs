using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Native.Internals {
    /// <summary>
    /// Call UNIX dynamic linker service routines.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    static class libdl
    {
        #region Constants

        /// <summary>
        /// This is the unversioned name, and it must be present on the system for these imports to
        /// bind.
        /// </summary>
        const string LibName = "libdl.so";

        /// <summary>
        /// The dl functions use the C calling convention, so Cdecl is required here.
        /// </summary>
        const CallingConvention CallConv = CallingConvention.Cdecl;

        #endregion

        /// <summary>
        /// Open the shared object FILENAME and map it into the current process.
        /// </summary>
        [DllImport(LibName, ExactSpelling = true, CallingConvention = CallConv, CharSet = CharSet.Ansi)]
        public static extern IntPtr dlopen(string filename, int flags);

        /// <summary>
        /// Find the run-time address in the shared object HANDLE refers to of the symbol called NAME.
        /// </summary>
        [DllImport(LibName, ExactSpelling = true, CallingConvention = CallConv, CharSet = CharSet.Ansi)]
        public static extern IntPtr dlsym(IntPtr handle, string symbol);

        /// <summary>
        /// Unmap and close a shared object opened by <see cref="dlopen(string, int)"/>.
        /// </summary>
        [DllImport(LibName, ExactSpelling = true, CallingConvention = CallConv, CharSet = CharSet.Ansi)]
        public static extern int dlclose(IntPtr handle);
    }
}
