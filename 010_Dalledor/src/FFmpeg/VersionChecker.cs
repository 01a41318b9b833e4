/*
 * Throws NotSupportedException when a loaded library's version lies outside the accepted range;
 * both bounds are inclusive.
 */
using System;

namespace FFmpeg {
    internal static class VersionChecker {
        private static void AssertNotTooLow(string libraryName, FFmpegVersion version, FFmpegVersion minVersion) {
            // Compares the packed values, which orders by major, then minor, then micro: 4.1.0
            // packs to 0x040100 and exceeds 4.0.255 at 0x0400FF.
            if (version < minVersion)
                throw new NotSupportedException(
                    $"Loaded '{libraryName}' library version is too low: {version}. " +
                    $"Minimum supported version is {minVersion}.");
        }

        private static void AssertNotTooHigh(string libraryName, FFmpegVersion version, FFmpegVersion maxVersion) {
            // A version equal to maxVersion passes, so 4.255.255 is accepted for a 4.255.255
            // maximum.
            if (version > maxVersion)
                throw new NotSupportedException(
                    $"Loaded '{libraryName}' library version is too high: {version}. " +
                    $"Maximum supported version is {maxVersion}.");
        }

        /// <summary>
        /// Used when there is no upper bound, so any version at or above minVersion passes.
        /// </summary>
        public static void CheckVersion(string libraryName, FFmpegVersion version, FFmpegVersion minVersion) =>
            AssertNotTooLow(libraryName, version, minVersion);

        public static void CheckVersion(
            string libraryName,
            FFmpegVersion version,
            FFmpegVersion minVersion,
            FFmpegVersion maxVersion
        ) {
            AssertNotTooLow(libraryName, version, minVersion);
            AssertNotTooHigh(libraryName, version, maxVersion);
        }
    }
}
