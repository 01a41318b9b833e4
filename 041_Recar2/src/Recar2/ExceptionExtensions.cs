/*
 * Extension helpers for handling exceptions: IsCritical classifies an exception by its type, and
 * AsEnumerable flattens an exception and its nested causes into a lazy sequence.
 */
using System;
using System.Collections.Generic;

namespace Recar2
{
    /// <summary>
    /// Exception extensions.
    /// </summary>
    static class ExceptionExtensions
    {
        /// <summary>
        /// Return is true, if exception is critical.
        /// </summary>
        /// <param name="exception">Exception instance.</param>
        /// <returns>If is true, exception is critical.</returns>
        public static bool IsCritical(this Exception exception)
        {
            // The is checks also match subclasses of the listed types.
            if (exception is NullReferenceException
                || exception is StackOverflowException
                || exception is OutOfMemoryException
                || exception is System.Threading.ThreadAbortException
                || exception is IndexOutOfRangeException
                || exception is AccessViolationException)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Convert Exception to enumerable sequence.
        /// </summary>
        /// <param name="exception">Exception instance.</param>
        /// <returns>Sequence.</returns>
        public static IEnumerable<Exception> AsEnumerable(this Exception exception)
        {
            // A null start yields an empty sequence, and the walk runs lazily as the sequence is
            // enumerated.
            while (exception != null)
            {
                yield return exception;

                // An AggregateException is expanded depth-first through each of its
                // InnerExceptions and then ends the walk. Its InnerException is only the first of
                // those, so following it as well would repeat it.
                if (exception is AggregateException aggregateException)
                {
                    foreach (var innerException in aggregateException.InnerExceptions)
                    {
                        foreach (var item in innerException.AsEnumerable())
                        {
                            yield return item;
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
