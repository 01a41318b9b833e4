/*
 * Opens the crash report with a header naming the application, followed by the process's bitness
 * and name and its start and crash times, both formatted through FormatISO8601.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Dalledor.Framework;

namespace Dalledor.AppServices
{
    public class CrashReportHeaderComposer : CrashReportComposerBase
    {
        public CrashReportHeaderComposer(string applicationName)
        {
            Verify.Argument.IsNotNull(applicationName, nameof(applicationName));

            ApplicationName = applicationName;
        }

        protected string ApplicationName { get; }

        /// <summary>
        /// The base version only ends the header section with a blank line; an override that
        /// doesn't call it leaves that line out.
        /// </summary>
        protected virtual void WriteAdditionalHeaderInformation(Exception exception, Process process, TextWriter textWriter)
        {
            textWriter.WriteLine();
        }

        protected override void ComposeCore(Exception exception, TextWriter textWriter)
        {
            WriteHeader(ApplicationName + " Crash Report", textWriter);

            var provider = CultureInfo.InvariantCulture;
            // Disposed when ComposeCore returns, after any override of
            // WriteAdditionalHeaderInformation has used it.
            using var process = Process.GetCurrentProcess();
            textWriter.WriteLine(string.Format(provider, "  Process:         {0} {1}", Environment.Is64BitProcess ? "x64" : "x86", process.ProcessName));
            textWriter.WriteLine(string.Format(provider, "  Start date/time: {0}", process.StartTime.FormatISO8601()));
            textWriter.WriteLine(string.Format(provider, "  Crash date/time: {0}", DateTimeOffset.Now.FormatISO8601()));
            WriteAdditionalHeaderInformation(exception, process, textWriter);
        }
    }
}
