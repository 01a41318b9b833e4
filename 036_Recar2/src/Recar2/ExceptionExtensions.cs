/*
 * Helpers for handling exceptions: one classifies an exception as critical, and the other flattens
 * an exception and its nested inner exceptions into a lazily produced sequence.
 */
using System;
using System.Collections.Generic;

namespace Recar2
{
    static class ExceptionExtensions
    {
        /// <summary>
        /// Uses is-tests, so types derived from the listed exceptions also count as critical;
        /// anything else returns false.
        /// </summary>
        public static bool IsCritical(this Exception exception)
        {
            if (exception is NullReferenceException)
                return true;

            if (exception is StackOverflowException)
                return true;

            if (exception is OutOfMemoryException)
                return true;

            if (exception is System.Threading.ThreadAbortException)
                return true;

            if (exception is IndexOutOfRangeException)
                return true;

            if (exception is AccessViolationException)
                return true;

            return false;
        }

        public static IEnumerable<Exception> AsEnumerable(this Exception exception)
        {
            while (exception != null)
            {
                yield return exception;

                // Each inner exception of an aggregate is walked recursively in order, so nested
                // aggregates are flattened depth-first.
                if (exception is AggregateException aggEx)
                {
                    foreach (Exception inner in aggEx.InnerExceptions)
                        foreach (Exception ex in inner.AsEnumerable())
                            yield return ex;

                    // Stops here because an aggregate's InnerException is the first of its
                    // InnerExceptions, which was already yielded above.
                    break;
                }
                else
                    exception = exception.InnerException;
            }
        }
    }
}
