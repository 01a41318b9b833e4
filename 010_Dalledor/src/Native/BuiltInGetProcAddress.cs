/*
 * Takes ownership of a nonzero native library handle, looks up exported symbols by name, and frees
 * the handle once on Dispose, after which lookups throw.
 */
using System;
using System.Runtime.InteropServices;

namespace Native;

internal sealed class BuiltInGetProcAddress : IGetProcAddress
{
    private readonly IntPtr _handle;

    public BuiltInGetProcAddress(IntPtr handle)
    {
        if (handle == IntPtr.Zero)
        {
            throw new ArgumentException("Invalid handle.", nameof(handle));
        }

        _handle = handle;
    }

    public IntPtr GetProcAddress(string methodName)
    {
        if (IsDisposed)
        {
            throw new ObjectDisposedException(nameof(BuiltInGetProcAddress));
        }

        // A missing export does not throw here but yields IntPtr.Zero, so callers must check the
        // result.
        return NativeLibrary.TryGetExport(_handle, methodName, out var res)
            ? res
            : IntPtr.Zero;
    }

    public bool IsDisposed { get; private set; }

    public void Dispose()
    {
        if (!IsDisposed)
        {
            NativeLibrary.Free(_handle);

            IsDisposed = true;
        }
    }
}
