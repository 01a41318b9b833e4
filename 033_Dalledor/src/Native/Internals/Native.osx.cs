using System;
using System.Runtime.InteropServices;

namespace Native.Internals;

/// <summary>
/// Disabling the security stack walk makes each native call cheaper. On macOS the dl functions
/// live in libSystem.
/// </summary>
[System.Security.SuppressUnmanagedCodeSecurity]
static class libdl
{
    const string LibName = "/usr/lib/libSystem.B.dylib";
    const CallingConvention CallConv = CallingConvention.Cdecl;

    [DllImport(LibName, EntryPoint = "dlopen", CallingConvention = CallConv, CharSet = CharSet.Ansi, ExactSpelling = true)]
    public static extern IntPtr dlopen(string filename, int flags);

    [DllImport(LibName, EntryPoint = "dlsym", CallingConvention = CallConv, CharSet = CharSet.Ansi, ExactSpelling = true)]
    public static extern IntPtr dlsym(IntPtr handle, string symbol);

    [DllImport(LibName, EntryPoint = "dlclose", CallingConvention = CallConv, CharSet = CharSet.Ansi, ExactSpelling = true)]
    public static extern int dlclose(IntPtr handle);
};
