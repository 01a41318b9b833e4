/*
 * Loads a native library with the platform loader, LoadLibrary on Windows or dlopen on Unix. The
 * handle is wrapped in an IGetProcAddress that resolves exported symbols by name. A failed load
 * throws InvalidOperationException naming the file. Lookups return a raw pointer or a delegate,
 * and a missing symbol yields IntPtr.Zero or null instead of an exception. Dispose forwards to the
 * wrapper when the wrapper is IDisposable, and does so only once.
 */
namespace Native
{
    using System;
    using System.Runtime.InteropServices;
    using Native.Internals;

    /// <summary>
    /// Represents a native library.
    /// </summary>
    internal sealed class Library : IDisposable
    {
        /// <summary>
        /// Passed to dlopen as its mode argument; the name marks the RTLD_NOW mode, which resolves
        /// the library's undefined symbols at load time.
        /// </summary>
        private const int RtldNow = 2;

        private readonly IGetProcAddress _getProcAddress;
        public static Library Load(string fileName)
        {
            // Any other PlatformID, including MacOSX, throws NotSupportedException.
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Win32NT:
                    return LoadForWindows(fileName);

                case PlatformID.Unix:
                    return LoadForUnix(fileName);

                default:
                    throw new NotSupportedException(string.Format("Platform {0} is not supported", Environment.OSVersion.Platform));
            }
        }

        private static Library LoadForWindows(string fileName)
        {
            var hModule = Kernel32.LoadLibrary(fileName);
            if (hModule.IsInvalid)
                throw new InvalidOperationException("Failed to load library '" + fileName + "'.");

            return new Library(new WindowsGetProcAddress(hModule));
        }

        private static Library LoadForUnix(string fileName)
        {
            IntPtr handle = Internals.libdl.dlopen(fileName, RtldNow);
            if (handle == IntPtr.Zero)
                throw new InvalidOperationException("Failed to load library '" + fileName + "'.");

            return new Library(new UnixGetProcAddress(handle));
        }

        private Library(IGetProcAddress getProcAddress)
        {
            _getProcAddress = getProcAddress;
        }

        public IntPtr GetFunctionPointer(string methodName)
        {
            return _getProcAddress.GetProcAddress(methodName);
        }

        public T GetMethod<T>(string methodName) where T : Delegate
        {
            if (IsDisposed)
                throw new ObjectDisposedException(nameof(Library));

            IntPtr address = _getProcAddress.GetProcAddress(methodName);
            // T is constrained to Delegate, so default(T) is null here; absent symbols never
            // throw.
            if (address == IntPtr.Zero)
                return default(T);

            return Marshal.GetDelegateForFunctionPointer<T>(address);
        }

        public Delegate GetMethod(string methodName, Type delegateType)
        {
            if (IsDisposed)
                throw new ObjectDisposedException(nameof(Library));

            IntPtr address = _getProcAddress.GetProcAddress(methodName);
            if (address == IntPtr.Zero)
                return null;

            return Marshal.GetDelegateForFunctionPointer(address, delegateType);
        }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            // Repeated calls return here, so the wrapper is disposed at most once.
            if (IsDisposed)
                return;

            (_getProcAddress as IDisposable)?.Dispose();
            IsDisposed = true;
        }
    }
}
