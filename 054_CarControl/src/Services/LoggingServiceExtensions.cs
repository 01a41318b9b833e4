/*
 * Registers a size-limited file log on a logging service. Unless a layout is passed, a default
 * layout is used whose header and footer name the product and version.
 */
using System.Globalization;
using Dalledor;
using Dalledor.AppUtility;
using Dalledor.Diagnostics.Logs;

namespace CarControl.Services
{
    public static class LoggingServiceExtensions
    {
        /// <summary>
        /// Computed once per process as "title: version".
        /// </summary>
        private static readonly string _appName = 
            string.Format(CultureInfo.InvariantCulture, "{0}: {1}", AppInfo.ProductTitle, AppInfo.FullVersion);

        private const int DefaultMaxFileCount = 10;

        /// <summary>
        /// 10 MiB, that is 10,485,760 bytes per file, with at most DefaultMaxFileCount files.
        /// </summary>
        private const int DefaultMaxFileSize = 10*1024*1024;

        private static ILayout CreateDefaultFileLayout(bool stackTraceEnable)
        {
            var layout = new FileLayout
            {
                Header              = string.Format(CultureInfo.InvariantCulture, "=== Begin log [{0}] ====", _appName),
                Footer              = string.Format(CultureInfo.InvariantCulture, "=== End log [{0}] ======", _appName),
                StackTraceEnable    = stackTraceEnable,
                InnerExceptionsEnable = true
            };

            return layout;
        }

        public static FileAppender RegisterFileLog(this ILoggingService loggingService,
            [NotNull] string logFilename,
            [CanBeNull] IFilter filter = null,
            [CanBeNull] ILayout layout = null,
            bool stackTrace = false)
        {
            Verify.Argument.IsNotNull(loggingService, nameof(loggingService));
            Verify.Argument.IsNeitherNullNorWhitespace(logFilename, nameof(logFilename));

            // The file name is resolved to a path through the logging service's directory.
            var fileAppender = new FileAppender(loggingService.Directory.GetFilePath(logFilename))
            {
                MaxFileCount    = DefaultMaxFileCount,
                MaxFileSize     = DefaultMaxFileSize,
                Layout          = layout ?? CreateDefaultFileLayout(stackTrace)
            };

            // A null filter leaves the appender without a filter.
            if (filter != null)
                fileAppender.AddFilter(filter);

            loggingService.RegisterAppender(fileAppender);
            // Returned so the caller keeps a handle on the appender after registration.
            return fileAppender;
        }
    }
}
