namespace Native.Finder.Sources
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// On Linux, enumerates the folders where the distribution's packages put shared libraries
    /// (Debian: /usr/lib/&lt;multiarch triplet&gt;), so a library installed from the system's
    /// packages is found. Elsewhere it enumerates nothing.
    /// </summary>
    internal sealed class SystemLibrariesSource : LibrarySearchDirectorySourceBase
    {
        private static string GetMultiarchTriplet()
        {
            switch (RuntimeInformation.ProcessArchitecture)
            {
                case Architecture.X86: return "i386-linux-gnu";
                case Architecture.X64: return "x86_64-linux-gnu";
                case Architecture.Arm: return "arm-linux-gnueabihf";
                case Architecture.Arm64: return "aarch64-linux-gnu";
                default: return null;
            }
        }

        public override void AppendTo(ILibrarySearchDirectoryReceiver receiver)
        {
            if (receiver == null)
                throw new ArgumentNullException(nameof(receiver));

            if (Environment.OSVersion.Platform != PlatformID.Unix)
                return;

            string triplet = GetMultiarchTriplet();
            if (triplet != null)
            {
                receiver.Append("/usr/lib/" + triplet);
                receiver.Append("/lib/" + triplet);
            }

            receiver.Append("/usr/lib");
            receiver.Append("/lib");
        }
    }
}
