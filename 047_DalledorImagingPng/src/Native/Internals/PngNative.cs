#pragma warning disable CS1591

using System;
using System.Security;
using System.Runtime.InteropServices;

namespace Native.Internals
{
    /// <summary>
    /// Thin P/Invoke bindings to the dynamic loader; security stack walks are suppressed on every
    /// call through this class.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal static class libdl
    {
        /// <summary>
        /// The loader is resolved by its versioned name: glibc systems ship libdl.so.2, while the
        /// unversioned libdl.so exists only with development packages (and not since glibc 2.34).
        /// </summary>
        private const string LibName = "libdl.so.2";
        private const CallingConvention CallConv = CallingConvention.Cdecl;

        /// <summary>
        /// Returns a zero handle on failure; callers must check before passing it to dlsym or
        /// dlclose.
        /// </summary>
        [DllImport(LibName, CallingConvention = CallConv, ExactSpelling = true, CharSet = CharSet.Ansi, EntryPoint = "dlopen")]
        public static extern IntPtr dlopen(
            string filename,
            int flags
        );

        /// <summary>
        /// Returns a zero pointer when the symbol is absent in the given handle.
        /// </summary>
        [DllImport(LibName, CallingConvention = CallConv, ExactSpelling = true, CharSet = CharSet.Ansi, EntryPoint = "dlsym")]
        public static extern IntPtr dlsym(
            IntPtr handle,
            string symbol
        );

        [DllImport(LibName, CallingConvention = CallConv, ExactSpelling = true, CharSet = CharSet.Ansi, EntryPoint = "dlclose")]
        public static extern int dlclose(
            IntPtr handle
        );
    }
}

namespace Native
{
    internal unsafe interface IGetProcAddress
    {
        /// <summary>
        /// Returns the native entry point for the given export name.
        /// </summary>
        IntPtr GetProcAddress(
            string methodName
        );
    }
}
