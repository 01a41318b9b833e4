namespace Native
{
    using System;
    using System.Runtime.InteropServices;
    using Native.Internals;

    /// <summary>
    /// Looks exports up in a library that dlopen loaded; the handle is closed on dispose.
    /// </summary>
    internal sealed class UnixGetProcAddress : IGetProcAddress, IDisposable
    {
        private IntPtr _handle;

        public UnixGetProcAddress(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                throw new ArgumentException("Invalid handle.", nameof(handle));

            _handle = handle;
        }

        public IntPtr GetProcAddress(string methodName)
        {
            if (_handle == IntPtr.Zero)
                throw new ObjectDisposedException(nameof(UnixGetProcAddress));

            return Internals.libdl.dlsym(_handle, methodName);
        }

        public void Dispose()
        {
            if (_handle != IntPtr.Zero)
            {
                Internals.libdl.dlclose(_handle);
                _handle = IntPtr.Zero;
            }
        }
    }

    /// <summary>
    /// Looks exports up in a library that LoadLibrary loaded; the module is freed on dispose.
    /// </summary>
    internal sealed class WindowsGetProcAddress : IGetProcAddress, IDisposable
    {
        private readonly ModuleHandle _hModule;

        public WindowsGetProcAddress(ModuleHandle hModule)
        {
            if (hModule == null || hModule.IsInvalid)
                throw new ArgumentException("Invalid handle.", nameof(hModule));

            _hModule = hModule;
        }

        public IntPtr GetProcAddress(string methodName)
        {
            if (_hModule.IsClosed)
                throw new ObjectDisposedException(nameof(WindowsGetProcAddress));

            return Kernel32.GetProcAddress(_hModule, methodName);
        }

        public void Dispose() => _hModule.Dispose();
    }
}
