/*
 * Fans one crash report out to several composers, each writing to the same TextWriter in
 * enumeration order. The sequence is enumerated again on every Compose call, and an exception from
 * one composer skips the remaining ones and reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Dalledor.AppServices
{
    public class CompositeCrashReportComposer : ICrashReportComposer
    {
        private readonly IEnumerable<ICrashReportComposer> _crashReportComposers;

        public CompositeCrashReportComposer(IEnumerable<ICrashReportComposer> crashReportComposers)
        {
            Verify.Argument.IsNotNull(crashReportComposers, nameof(crashReportComposers));

            _crashReportComposers = crashReportComposers;
        }

        public void Compose(Exception exception, TextWriter textWriter)
        {
            Verify.Argument.IsNotNull(exception, nameof(exception));
            Verify.Argument.IsNotNull(textWriter, nameof(textWriter));

            foreach (var crashReportComposer in _crashReportComposers)
            {
                crashReportComposer.Compose(exception, textWriter);
            }
        }
    }
}
