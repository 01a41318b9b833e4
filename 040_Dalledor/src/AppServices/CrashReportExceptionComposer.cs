/*
 * Writes the exception and then each exception nested through InnerException, one block each,
 * opened by a separator line and giving type name, message and stack trace.
 */
using System;
using System.IO;

namespace Dalledor.AppServices
{
    public class CrashReportExceptionComposer : CrashReportComposerBase
    {
        protected virtual void WriteExceptionInfo(Exception exception, bool isRoot, TextWriter textWriter)
        {
            // Only the outermost exception is labelled "Exception"; every exception reached
            // through InnerException is labelled "Inner Exception".
            var typeOfLine = isRoot ? "Exception" : "Inner Exception";
            textWriter.Write(typeOfLine);
            textWriter.Write(": ");
            textWriter.WriteLine(exception.GetType().FullName);

            textWriter.WriteLine("=== Message:");
            textWriter.WriteLine(exception.Message);
            textWriter.WriteLine();

            textWriter.WriteLine("=== Stack Trace:");
            textWriter.WriteLine(exception.StackTrace);
            textWriter.WriteLine();
        }

        protected override void ComposeCore(Exception exception, TextWriter textWriter)
        {
            textWriter.WriteLine(Separator);
            WriteExceptionInfo(exception, true, textWriter);

            // Follows the InnerException chain one level at a time until it ends, so an exception
            // with two nested inners produces three blocks.
            for (var inner = exception.InnerException; inner != null; inner = inner.InnerException)
            {
                textWriter.WriteLine(Separator);
                WriteExceptionInfo(inner, false, textWriter);
            }
        }
    }
}
