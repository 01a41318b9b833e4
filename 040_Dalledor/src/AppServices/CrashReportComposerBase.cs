/*
 * Base for the crash report sections: Compose rejects null arguments and then hands off to the
 * derived composer's ComposeCore, which can use WriteHeader to open its section.
 */
using System;
using System.IO;

namespace Dalledor.AppServices
{
    public abstract class CrashReportComposerBase : ICrashReportComposer
    {
        protected const string Separator = "==========================================================================";

        /// <summary>
        /// Writes three lines: the separator, then "= " followed by the header, then the separator
        /// again.
        /// </summary>
        protected static void WriteHeader(string header, TextWriter textWriter)
        {
            Verify.Argument.IsNotNull(header, nameof(header));
            Verify.Argument.IsNotNull(textWriter, nameof(textWriter));

            textWriter.WriteLine(Separator);
            textWriter.Write("= ");
            textWriter.WriteLine(header);
            textWriter.WriteLine(Separator);
        }

        protected abstract void ComposeCore(Exception exception, TextWriter textWriter);

        public void Compose(Exception exception, TextWriter textWriter)
        {
            Verify.Argument.IsNotNull(exception, nameof(exception));
            Verify.Argument.IsNotNull(textWriter, nameof(textWriter));

            ComposeCore(exception, textWriter);
        }
    }
}
