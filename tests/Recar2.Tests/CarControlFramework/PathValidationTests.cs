/*
 * Tests the absolute-path validator and its messages. ValidateAbsolutePath returns a single
 * PathValidationError, and these tests pin which one wins when several could apply. An empty path
 * is reported before a relative one, and a trailing separator is an error only for file paths. An
 * over-long path is reported as either a too-long file path or a too-long directory.
 * GetErrorMessage gives null for None and a different text for every other value.
 */
using System;
using System.IO;
using System.Linq;
using CarControl.Framework;
using Xunit;

namespace Recar2.Tests.CarControlFramework
{
    using Utility = global::CarControl.Framework.Utility;

    public class PathValidationTests
    {
        [Fact]
        public void AnAbsoluteFilePathOnAReadyDriveIsValid()
        {
            string path = Path.Combine(Path.GetTempPath(), "plates.csv");
            Assert.Equal(PathValidationError.None, Utility.ValidateAbsolutePath(path, isFilePath: true));
        }

        [Fact]
        public void ErrorsComeInTheirOrder()
        {
            Assert.Equal(PathValidationError.PathIsEmpty, Utility.ValidateAbsolutePath("  ", true));
            Assert.Equal(PathValidationError.PathIsNotAbsolute, Utility.ValidateAbsolutePath("logs/plates.csv", true));
            // Trimming and then appending one separator makes the temp path end in exactly one
            // separator, whatever GetTempPath returns, so it names a directory.
            string directory = Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            Assert.Equal(PathValidationError.FileNameEndsWithPathSeparator, Utility.ValidateAbsolutePath(directory, true));
            Assert.Equal(PathValidationError.None, Utility.ValidateAbsolutePath(directory, false));
        }

        [Fact]
        public void TooLongPathsAreRejectedByWhatIsTooLong()
        {
            // A long file name in a short directory: the file path is too long.
            string longName = Path.Combine(Path.GetTempPath(), new string('a', 300));
            Assert.Equal(PathValidationError.FilePathIsTooLong, Utility.ValidateAbsolutePath(longName, true));
            // A long directory (with a short file name the whole path stays under 260).
            string longDirectory = Path.Combine(Path.GetTempPath(), new string('d', 250));
            Assert.Equal(PathValidationError.DirectoryPathIsTooLong, Utility.ValidateAbsolutePath(longDirectory, false));
            // A short file name inside the over-long directory still yields the directory error,
            // because the directory part is what is too long.
            Assert.Equal(PathValidationError.DirectoryPathIsTooLong, Utility.ValidateAbsolutePath(Path.Combine(longDirectory, "a"), true));
        }

        [Fact]
        public void EveryErrorButNoneHasItsOwnMessage()
        {
            Assert.Null(Utility.GetErrorMessage(PathValidationError.None));
            var messages = Enum.GetValues(typeof(PathValidationError)).Cast<PathValidationError>()
                .Where(error => error != PathValidationError.None).Select(Utility.GetErrorMessage).ToArray();
            // A message the locale lacks comes back as its id.
            Assert.All(messages, message => Assert.DoesNotContain("PathValidationError", message));
            // If two errors shared a message, the distinct count would be lower than the array
            // length.
            Assert.Equal(messages.Length, messages.Distinct().Count());
        }
    }
}
