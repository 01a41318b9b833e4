/*
 * IsCritical picks out the exception types that catch filters elsewhere let through instead of
 * logging. AsEnumerable flattens an exception tree into a lazy sequence.
 */
using System.Collections.Generic;
using Dalledor;
using Dalledor.Diagnostics.Logs;

namespace CarControl
{
    internal static class ExceptionExtensions
    {
        public static bool IsCritical(this System.Exception exception)
        {
            switch (exception)
            {
                // Type patterns also match subclasses of these six types.
                case System.NullReferenceException _:
                case System.StackOverflowException _:
                case System.OutOfMemoryException _:
                case System.Threading.ThreadAbortException _:
                case System.IndexOutOfRangeException _:
                case System.AccessViolationException _:
                    {
                        return true;
                    }
            }

            return false;
        }

        public static IEnumerable<System.Exception> AsEnumerable(this System.Exception exception)
        {
            while (exception != null)
            {
                yield return exception;

                // An AggregateException is followed through all of its InnerExceptions
                // recursively, and then the walk stops. For example, Aggregate{A with inner B, C}
                // yields Aggregate, A, B, C, and a null start yields nothing.
                if (exception is System.AggregateException aggregateException)
                {
                    foreach (System.Exception innerException in aggregateException.InnerExceptions)
                    {
                        foreach (System.Exception inner in innerException.AsEnumerable())
                        {
                            yield return inner;
                        }
                    }
                    exception = null;
                }
                else
                {
                    exception = exception.InnerException;
                }
            }
        }
    }
}
