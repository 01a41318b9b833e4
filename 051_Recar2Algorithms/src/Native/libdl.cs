/*
 * Declares P/Invoke bindings to the Linux dynamic loader: dlopen opens a shared object, dlsym
 * looks up a symbol's address in it, and dlclose releases it.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Native;

[SuppressUnmanagedCodeSecurity]
internal static class libdl
{
    /// <summary>
    /// The versioned soname is used because the unversioned libdl.so link is usually present only
    /// with development packages.
    /// </summary>
    private const string LibName = "libdl.so.2";

    [DllImport(LibName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern ModuleHandle dlopen(String filename, int flags);

    [DllImport(LibName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern IntPtr dlsym(ModuleHandle handle, String symbol);

    [DllImport(LibName, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    public static extern Int32 dlclose(IntPtr handle);
}
