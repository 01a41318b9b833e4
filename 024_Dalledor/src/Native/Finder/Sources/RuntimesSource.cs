/*
 * Contributes the runtimes/PLATFORM[-ARCH]/native folder under the base directory, where platform
 * comes from the constructor or from Detect.
 */
namespace Native.Finder.Sources
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Enumerates the "runtimes/PLATFORM[-ARCH]/native" folder under the application base
    /// directory, where NuGet places native libraries.
    /// </summary>
    internal sealed class RuntimesSource : LibrarySearchDirectorySourceBase
    {
        public RuntimesSource(string platform, bool appendProcessorArchitectureSuffix = true)
        {
            if (platform == null)
                throw new ArgumentNullException(nameof(platform));

            Platform = platform;
            AppendProcessorArchitectureSuffix = appendProcessorArchitectureSuffix;
        }

        private string Platform { get; }
        private bool AppendProcessorArchitectureSuffix { get; }

        /// <summary>
        /// The source for the platform the process runs on.
        /// </summary>
        public static RuntimesSource Detect()
        {
            // Anything other than Win32NT or MacOSX, Unix included, is treated as linux.
            switch (Environment.OSVersion.Platform)
            {
                case PlatformID.Win32NT:
                    return new RuntimesSource("win");
                case PlatformID.MacOSX:
                    return new RuntimesSource("osx");
                default:
                    return new RuntimesSource("linux");
            }
        }

        /// <summary>
        /// Returns null for architectures outside the four listed.
        /// </summary>
        private static string GetProcessorArchitectureSuffix()
        {
            switch (RuntimeInformation.ProcessArchitecture)
            {
                case Architecture.X86: return "x86";
                case Architecture.X64: return "x64";
                case Architecture.Arm: return "arm";
                case Architecture.Arm64: return "arm64";
                default: return null;
            }
        }

        /// <summary>
        /// Appends at most one directory. Example: base C:\app, platform "win" on X64 gives
        /// C:\app\runtimes\win-x64\native.
        /// </summary>
        public override void AppendTo(ILibrarySearchDirectoryReceiver receiver)
        {
            if (receiver == null)
                throw new ArgumentNullException(nameof(receiver));

            string baseDirectory = BaseDirectory;
            // Without a base directory there is nothing to resolve against, so nothing is
            // appended.
            if (baseDirectory == null || baseDirectory.Length == 0)
                return;

            string platform = Platform;
            if (AppendProcessorArchitectureSuffix)
            {
                string suffix = GetProcessorArchitectureSuffix();
                // With the suffix requested but the architecture unknown, nothing is appended,
                // rather than falling back to the unsuffixed folder.
                if (suffix == null)
                    return;

                platform += "-" + suffix;
            }

            receiver.Append(Path.Combine(baseDirectory, "runtimes", platform, "native"));
        }
    }
}
