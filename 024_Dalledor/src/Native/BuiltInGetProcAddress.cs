/*
 * Looks up exported symbols in an already loaded native library handle through NativeLibrary. It
 * rejects a zero handle at construction, frees the library once on Dispose, and throws on lookups
 * after disposal.
 */
using System.Runtime.InteropServices;

namespace Native;

sealed class BuiltInGetProcAddress(nint handle) : IGetProcAddress
{
  private readonly nint _handle = (handle != nint.Zero) ?
    handle :
    throw new ArgumentException("Invalid handle.", nameof(handle));

  public nint GetProcAddress(string methodName)
  {
    if (IsDisposed)
      throw new ObjectDisposedException(nameof(BuiltInGetProcAddress));

    // A missing export gives nint.Zero instead of an exception.
    return NativeLibrary.TryGetExport(_handle, methodName, out var result) ?
      result :
      nint.Zero;
  }

  public bool IsDisposed
  {
    get;
    private set;
  }

  public void Dispose()
  {
    if (!IsDisposed)
    {
      NativeLibrary.Free(_handle);

      IsDisposed = true;
    }
  }
}
