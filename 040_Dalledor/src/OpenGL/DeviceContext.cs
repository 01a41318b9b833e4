/*
 * Wraps the device context of a window obtained through GetDC, throwing when none is returned, and
 * gives it back with ReleaseDC on Dispose, or from the finalizer if Dispose was never called.
 */
using System;
using System.ComponentModel;

namespace Dalledor.OpenGL
{
    internal class DeviceContext
    {
        public DeviceContext(IntPtr hwnd)
        {
            Hwnd = hwnd;
            Handle = Native.User32.GetDC(hwnd);

            if (Handle == IntPtr.Zero)
            {
                throw new Win32Exception("Failed to obtain DC.");
            }
        }
        ~DeviceContext()
        {
            Dispose(false);
        }

        public IntPtr Hwnd { get; }
        public IntPtr Handle { get; }
        public Boolean IsDisposed { get; private set; }

        private void Dispose(Boolean disposing)
        {
            Native.User32.ReleaseDC(Hwnd, Handle);
        }
        public void Dispose()
        {
            // IsDisposed stops repeated Dispose calls from releasing the handle again, and
            // SuppressFinalize keeps the finalizer from releasing it a second time.
            if (!IsDisposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
                IsDisposed = true;
            }
        }
    }
}
