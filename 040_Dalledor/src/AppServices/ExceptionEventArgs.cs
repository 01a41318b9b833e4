/*
 * Carries two required exceptions, an original one and another, plus an ExitCode that handlers may
 * set; it stays 0 until one does.
 */
using System;

namespace Dalledor.AppServices
{
    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs([NotNull] Exception originalException, [NotNull] Exception exception)
        {
            Verify.Argument.IsNotNull(originalException, nameof(originalException));
            Verify.Argument.IsNotNull(exception, nameof(exception));

            OriginalException = originalException;
            Exception = exception;
        }

        [NotNull]
        public Exception OriginalException { get; }

        [NotNull]
        public Exception Exception { get; }

        public int ExitCode { get; set; }
    }
}
