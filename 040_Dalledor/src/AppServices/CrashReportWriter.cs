/*
 * Saves a crash report as a new file in the profile directory, named after the local time, and
 * returns its path. The directory is created if needed before the composer writes the report as
 * UTF-8.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Dalledor.AppServices
{
    public class CrashReportWriter : ICrashReportWriter
    {
        public CrashReportWriter(IApplicationProfileDirectory storageDirectory, ICrashReportComposer crashReportComposer)
        {
            Verify.Argument.IsNotNull(storageDirectory, nameof(storageDirectory));
            Verify.Argument.IsNotNull(crashReportComposer, nameof(crashReportComposer));

            StorageDirectory = storageDirectory;
            CrashReportComposer = crashReportComposer;
        }

        [NotNull]
        public IApplicationProfileDirectory StorageDirectory { get; }

        [NotNull]
        public ICrashReportComposer CrashReportComposer { get; }

        protected virtual string GenerateFileName(Exception exception)
        {
            // Hyphens stand in for colons in the time so the result is valid as a file name on
            // Windows.
            return DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss", CultureInfo.InvariantCulture) + ".log";
        }

        public string CreateCrashReportFile(Exception exception)
        {
            Verify.Argument.IsNotNull(exception, nameof(exception));

            StorageDirectory.EnsureExists();
            var filePath = StorageDirectory.GetFilePath(GenerateFileName(exception));
            // FileMode.Create replaces a file of the same name; FileShare.Read lets others read it
            // while it is written. The StreamWriter leaves the stream open and, disposed first,
            // flushes before the FileStream closes.
            using (var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.Read))
            using (var writer = new StreamWriter(fileStream, Encoding.UTF8, 4096, true))
                CrashReportComposer.Compose(exception, writer);
            return filePath;
        }
    }
}
