/*
 * Resolves OpenGL function pointers by name. The single shared GlGetProcAddress asks the WGL
 * resolver first and falls back to the exports of opengl32.dll through KernelGetProcAddress. If
 * both return zero, zero is passed back to the caller. KernelGetProcAddress loads each library
 * once per name and keeps the module handles in a static map whose keys ignore case.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Dalledor.OpenGL
{
    internal sealed class GlGetProcAddress : IGetProcAddress
    {
        public static GlGetProcAddress Instance { get; } = new GlGetProcAddress();

        private GlGetProcAddress()
        {
            Kernel = new KernelGetProcAddress("opengl32.dll");
        }

        public KernelGetProcAddress Kernel { get; }

        public WglGetProcAddress Wgl => WglGetProcAddress.Instance;

        public IntPtr GetProcAddress(string function)
        {
            // A nonzero WGL result wins, and the kernel lookup covers only the names for which WGL
            // gives zero.
            IntPtr func = Wgl.GetProcAddress(function);

            if (func != IntPtr.Zero)
            {
                return func;
            }

            func = Kernel.GetProcAddress(function);
            return func;
        }
    }

    internal sealed class KernelGetProcAddress : IGetProcAddress
    {
        private readonly IntPtr _hModule;
        private static readonly ConcurrentDictionary<string, IntPtr> _handles = new ConcurrentDictionary<string, IntPtr>(StringComparer.OrdinalIgnoreCase);

        public KernelGetProcAddress(string libName)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(libName, "libName");

            // On a cache miss the library is loaded and its handle stored. If another thread
            // stored one first, TryAdd keeps that entry, and this instance still uses the handle
            // it loaded itself.
            if (!_handles.TryGetValue(libName, out IntPtr lib))
            {
                lib = LoadLibrary(libName);
                _handles.TryAdd(libName, lib);
            }

            _hModule = lib;
        }

        public IntPtr GetProcAddress(string function)
        {
            return GetProcAddress(_hModule, function);
        }

        [DllImport("kernel32.dll", EntryPoint = "LoadLibraryW", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true), SuppressUnmanagedCodeSecurity]
        private static extern IntPtr LoadLibrary([MarshalAs(UnmanagedType.LPWStr)] string lpFileName);

        /// <summary>
        /// CharSet.Ansi matches kernel32 GetProcAddress, which takes only an ANSI procedure name.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError =true), SuppressUnmanagedCodeSecurity]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string procName);
    }
}
