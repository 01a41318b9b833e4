namespace Native.Finder
{
    using System.Globalization;
    using Native.Finder;

    /// <summary>
    /// Provides a library file name formatter.
    /// </summary>
    internal class LibraryFileNameFormatter : ILibraryFileNameFormatter
    {
        private readonly string _format0; // No version specified.
        private readonly string _format1; // Major specified.
        private readonly string _format2; // Major-minor specified.
        private readonly string _format3; // Major-minor-patch specified.

        /// <summary>
        /// Collapses version patterns above the limit onto the next lower one; for a limit of 1,
        /// format2 and format3 both become format1.
        /// </summary>
        private static void LimitVersionComponents(string c0, ref string c1, ref string c2, ref string c3, int maxVersionComponents)
        {
            if (maxVersionComponents < 1)
                c1 = c0;

            if (maxVersionComponents < 2)
                c2 = c1;

            if (maxVersionComponents < 3)
                c3 = c2;
        }

        /// <summary>
        /// Provides a default library file name formatter for Windows.
        /// </summary>
        /// <param name="maxVersionComponents">Maximum number of version components (integers separated by dot) to use in the format.</param>
        /// <returns>Library file name formatter.</returns>
        public static ILibraryFileNameFormatter ForWindows(int maxVersionComponents = 1)
        {
            const string Format0 = "{0}.dll"; // NAME.dll

            string format1 = "{0}-{1}.dll"; // NAME-VER.dll
            string format2 = "{0}-{1}.{2}.dll"; // NAME-VER.MIN.dll
            string format3 = "{0}-{1}.{2}.{3}.dll"; // NAME-VER.MIN.PAT.dll

            // With the default limit of 1, Format("x", 2, 5) gives "x-2.dll".
            LimitVersionComponents(Format0, ref format1, ref format2, ref format3, maxVersionComponents);

            return new LibraryFileNameFormatter(Format0, format1, format2, format3);
        }

        /// <summary>
        /// Provides a default library file name formatter for Linux.
        /// </summary>
        /// <param name="maxVersionComponents">Maximum number of version components (integers separated by dot) to use in the format.</param>
        /// <returns>Library file name formatter.</returns>
        public static ILibraryFileNameFormatter ForLinux(int maxVersionComponents = 3)
        {
            const string Prefix = "lib";
            const string Format0 = Prefix + "{0}.so"; // libNAME.so

            string format1 = Prefix + "{0}.so.{1}"; // libNAME.so.VER            
            string format2 = Prefix + "{0}.so.{1}.{2}"; // libNAME.so.VER.MIN
            string format3 = Prefix + "{0}.so.{1}.{2}.{3}"; // libNAME.so.VER.MIN.PAT

            // With 3 components, Format("x", 1, 2, 3) gives "libx.so.1.2.3".
            LimitVersionComponents(Format0, ref format1, ref format2, ref format3, maxVersionComponents);

            return new LibraryFileNameFormatter(Format0, format1, format2, format3);
        }

        /// <summary>
        /// Provides a default library file name formatter for macOS.
        /// </summary>
        /// <param name="maxVersionComponents">Maximum number of version components (integers separated by dot) to use in the format.</param>
        /// <returns>Library file name formatter.</returns>
        public static ILibraryFileNameFormatter ForMacOS(int maxVersionComponents = 3)
        {
            const string Prefix = "lib";
            const string Format0 = Prefix + "{0}.dylib"; // libNAME.dylib

            string format1 = Prefix + "{0}.{1}.dylib"; // libNAME.VER.dylib
            string format2 = Prefix + "{0}.{1}.{2}.dylib"; // libNAME.VER.MIN.dylib
            string format3 = Prefix + "{0}.{1}.{2}.{3}.dylib"; // libNAME.VER.MIN.PAT.dylib

            // With 3 components, Format("x", 1, 2) gives "libx.1.2.dylib".
            LimitVersionComponents(Format0, ref format1, ref format2, ref format3, maxVersionComponents);

            return new LibraryFileNameFormatter(Format0, format1, format2, format3);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LibraryFileNameFormatter"/> class.
        /// </summary>
        /// <param name="format">Format of the library file name.</param>
        public LibraryFileNameFormatter(string format)
        {
            _format0 = format;
            _format1 = format;
            _format2 = format;
            _format3 = format;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LibraryFileNameFormatter"/> class.
        /// </summary>
        /// <param name="format">Format of the library file name.</param>
        /// <param name="formatMajorSpecified">Format of the library file name when major version specified.</param>
        public LibraryFileNameFormatter(string format, string formatMajorSpecified)
        {
            _format0 = format;
            _format1 = formatMajorSpecified;
            _format2 = formatMajorSpecified;
            _format3 = formatMajorSpecified;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LibraryFileNameFormatter"/> class.
        /// </summary>
        /// <param name="format">Format of the library file name.</param>
        /// <param name="formatMajorSpecified">Format of the library file name when major version specified.</param>
        /// <param name="formatMajorMinorSpecified">Format of the library file name when major and minor version specified.</param>
        public LibraryFileNameFormatter(string format, string formatMajorSpecified, string formatMajorMinorSpecified)
        {
            _format0 = format;
            _format1 = formatMajorSpecified;
            _format2 = formatMajorMinorSpecified;
            _format3 = formatMajorMinorSpecified;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LibraryFileNameFormatter"/> class.
        /// </summary>
        /// <param name="format">Format of the library file name.</param>
        /// <param name="formatMajorSpecified">Format of the library file name when major version specified.</param>
        /// <param name="formatMajorMinorSpecified">Format of the library file name when major and minor version specified.</param>
        /// <param name="formatMajorMinorPatchSpecified">Format of the library file name when major, minor and patch version specified.</param>
        public LibraryFileNameFormatter(string format, string formatMajorSpecified, string formatMajorMinorSpecified, string formatMajorMinorPatchSpecified)
        {
            _format0 = format;
            _format1 = formatMajorSpecified;
            _format2 = formatMajorMinorSpecified;
            _format3 = formatMajorMinorPatchSpecified;
        }

        /// <inheritdoc />
        public string Format(string libraryName)
        {
            // Invariant culture keeps version numbers free of locale-specific digits or
            // separators.
            return string.Format(CultureInfo.InvariantCulture, _format0, libraryName);
        }

        /// <inheritdoc />
        public string Format(string libraryName, int major)
        {
            return string.Format(CultureInfo.InvariantCulture, _format1, libraryName, major);
        }

        /// <inheritdoc />
        public string Format(string libraryName, int major, int minor)
        {
            return string.Format(CultureInfo.InvariantCulture, _format2, libraryName, major, minor);
        }

        /// <inheritdoc />
        public string Format(string libraryName, int major, int minor, int patch)
        {
            return string.Format(CultureInfo.InvariantCulture, _format3, libraryName, major, minor, patch);
        }
    }
}
