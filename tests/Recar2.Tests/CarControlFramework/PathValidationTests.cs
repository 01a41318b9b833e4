using System.IO;
using CarControl.Framework;
using Xunit;

namespace Recar2.Tests.CarControlFramework
{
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
            string directory = Path.GetTempPath().TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            Assert.Equal(PathValidationError.FileNameEndsWithPathSeparator, Utility.ValidateAbsolutePath(directory, true));
            Assert.Equal(PathValidationError.None, Utility.ValidateAbsolutePath(directory, false));
        }

        [Fact]
        public void TooLongFilePathIsRejected()
        {
            string path = Path.Combine(Path.GetTempPath(), new string('a', 300));
            Assert.Equal(PathValidationError.DirectoryPathIsTooLong, Utility.ValidateAbsolutePath(path, true));
        }
    }
}
