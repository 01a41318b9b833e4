/*
 * Declares the P/Invoke binding for the Windows Shcore GetDpiForMonitor function, which reports a
 * monitor's horizontal and vertical DPI for a chosen DPI type.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Native {
    [SuppressUnmanagedCodeSecurity]
    internal static class Shcore {
        const string LibName = "Shcore.dll";

        const string GetDpiForMonitorEntryPoint = "GetDpiForMonitor";

        /// <summary>
        /// The result comes back as an HRESULT, where 0 means success, so no last-error value is
        /// captured.
        /// </summary>
        [DllImport(LibName, EntryPoint = GetDpiForMonitorEntryPoint, CallingConvention = CallingConvention.StdCall, SetLastError = false, ExactSpelling = true)]
        public static extern int GetDpiForMonitor(
            IntPtr hmonitor, 
            MONITOR_DPI_TYPE dpiType, 
            out uint dpiX,
            out uint dpiY);
    }
}
