using System;
using System.Runtime.InteropServices;
using Native.Internals;

namespace Native {
    /// <summary>
    /// Provides access to native libraries and methods.
    /// </summary>
    internal sealed class Library : IDisposable {
        /// <summary>
        /// Only Windows and Unix-reporting platforms are handled; anything else throws before any
        /// loading is attempted.
        /// </summary>
        public static Library Load(string fileName) => Environment.OSVersion.Platform switch {
            PlatformID.Win32NT => LoadForWindows(fileName),
            PlatformID.Unix => LoadForUnix(fileName),
            var platform => throw new NotSupportedException($"Platform {platform} is not supported"),
        };

        private static Library LoadForWindows(string fileName) {
            var moduleHandle = Kernel32.LoadLibrary(fileName);
            // LoadLibrary returns zero on failure; the error is turned into an exception so a
            // Library never wraps a null handle.
            if (moduleHandle == IntPtr.Zero)
                throw new InvalidOperationException($"Failed to load library '{fileName}'.");
            return new(new WindowsGetProcAddress(moduleHandle));
        }

        private static Library LoadForUnix(string fileName) {
            // RTLD_NOW resolves all undefined symbols during dlopen, so a missing dependency fails
            // here instead of at the first call into the library.
            const int RTLD_NOW = 0x000_2;

            var moduleHandle = libdl.dlopen(fileName, RTLD_NOW);
            if (moduleHandle == IntPtr.Zero)
                throw new InvalidOperationException($"Failed to load library '{fileName}'.");
            return new(new UnixGetProcAddress(moduleHandle));
        }

        private readonly IGetProcAddress _getProcAddress;

        private Library(IGetProcAddress getProcAddress) => _getProcAddress = getProcAddress;

        /// <summary>
        /// Gets an unmanaged pointer to a native function with the specified name.
        /// </summary>
        /// <param name="methodName">The name of the native function whose address is to be retrieved.</param>
        /// <returns>The address of the specified native method represented as a <see cref="IntPtr"/>.</returns>
        public IntPtr GetFunctionPointer(string methodName) => _getProcAddress.GetProcAddress(methodName);

        /// <summary>
        /// Gets a delegate to a native function with the specified name.
        /// </summary>
        /// <typeparam name="T">The delegate to create.</typeparam>
        /// <param name="methodName">The name of the native function whose address is to be retrieved.</param>
        /// <returns>The specified delegate.</returns>
        /// <exception cref="ObjectDisposedException"></exception>
        public T? GetMethod<T>(string methodName) where T : Delegate {
            if (IsDisposed) throw new ObjectDisposedException(nameof(Library));
            var address = _getProcAddress.GetProcAddress(methodName);
            // Returns null when the symbol is absent instead of throwing, so callers must check
            // the result.
            return address != IntPtr.Zero ? Marshal.GetDelegateForFunctionPointer<T>(address) : default;
        }

        /// <summary>
        /// Gets a delegate to a native function with the specified name.
        /// </summary>
        /// <param name="methodName">The name of the native function whose address is to be retrieved.</param>
        /// <param name="delegateType">The delegate to create.</param>
        /// <returns>The specified delegate.</returns>
        /// <exception cref="ObjectDisposedException"></exception>
        public Delegate? GetMethod(string methodName, Type delegateType) {
            if (IsDisposed) throw new ObjectDisposedException(nameof(Library));
            var address = _getProcAddress.GetProcAddress(methodName);
            return address != IntPtr.Zero ? Marshal.GetDelegateForFunctionPointer(address, delegateType) : null;
        }

        /// <summary>
        /// Gets whether this <see cref="Library"/> instance has been disposed.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <inheritdoc cref="IDisposable.Dispose()"/>
        public void Dispose() {
            // Repeated calls are no-ops. The flag is set only after the handle owner has been
            // disposed.
            if (IsDisposed) return;
            
            (_getProcAddress as IDisposable)?.Dispose();
            IsDisposed = true;
        }
    }
}
