/*
 * P/Invoke bindings to the Linux dynamic loader: dlopen loads a shared object and yields a handle,
 * dlsym finds a symbol within that handle, and dlclose releases it. String arguments are marshaled
 * as ANSI C strings.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Native.Internals;

[SuppressUnmanagedCodeSecurity]
internal static class libdl
{
    private const string LibName = "libdl.so";
    private const CallingConvention CallConv = CallingConvention.Cdecl;

    /// <summary>
    /// ExactSpelling stops the runtime from probing suffixed entry-point names; dlopen returns
    /// IntPtr.Zero when loading fails.
    /// </summary>
    [DllImport(
        "libdl.so",
        CallingConvention = CallingConvention.Cdecl,
        CharSet = CharSet.Ansi,
        ExactSpelling = true,
        EntryPoint = "dlopen")]
    public static extern IntPtr dlopen(
        [MarshalAs(UnmanagedType.LPStr)] string filename,
        int flags);

    [DllImport(
        "libdl.so",
        CallingConvention = CallingConvention.Cdecl,
        CharSet = CharSet.Ansi,
        ExactSpelling = true,
        EntryPoint = "dlsym")]
    public static extern IntPtr dlsym(
        IntPtr handle,
        [MarshalAs(UnmanagedType.LPStr)] string symbol);

    /// <summary>
    /// dlclose returns 0 on success and nonzero on failure.
    /// </summary>
    [DllImport(
        "libdl.so",
        CallingConvention = CallingConvention.Cdecl,
        CharSet = CharSet.Ansi,
        ExactSpelling = true,
        EntryPoint = "dlclose")]
    public static extern int dlclose(IntPtr handle);
}
