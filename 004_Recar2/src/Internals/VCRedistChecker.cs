using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Dalledor.AppUtility.Software
{
    /// <summary>
    /// Platform toolsets of Microsoft's C++ compiler, by the runtime their builds need. The 14.x
    /// runtime (Visual Studio 2015) serves toolset v140.
    /// </summary>
    public enum PlatformToolset
    {
        V140 = 140,
        V14 = V140
    }

    /// <summary>
    /// Tells whether the C++ runtime that the native libraries need is installed. On Windows their
    /// builds need Microsoft's Visual C++ Redistributable (x64), which registers itself in the
    /// registry. Elsewhere the native libraries are the system's own, built against its C++
    /// runtime, so that runtime is what is looked for.
    /// </summary>
    public static class VCRedistChecker
    {
        private const int RTLD_NOW = 2;

        public static bool IsInstalled(PlatformToolset toolset)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return IsRedistributableRegistered(toolset);
            return IsSystemRuntimeLoadable("libstdc++.so.6");
        }

        private static bool IsRedistributableRegistered(PlatformToolset toolset)
        {
            var version = (int)toolset / 10 + ".0";
            using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (var key = baseKey.OpenSubKey($@"SOFTWARE\Microsoft\VisualStudio\{version}\VC\Runtimes\x64"))
            {
                return key?.GetValue("Installed") is int installed && installed == 1;
            }
        }

        private static bool IsSystemRuntimeLoadable(string library)
        {
            try
            {
                var handle = dlopen(library, RTLD_NOW);
                if (handle == IntPtr.Zero)
                    return false;
                dlclose(handle);
                return true;
            }
            catch (DllNotFoundException)
            {
                return false;
            }
            catch (EntryPointNotFoundException)
            {
                return false;
            }
        }

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string fileName, int flags);

        [DllImport("libdl.so.2")]
        private static extern int dlclose(IntPtr handle);
    }
}
