/*
 * Extension methods for exceptions. One decides whether an exception is critical by checking its
 * runtime type against a fixed set. The other flattens an exception and everything nested in it
 * into one depth-first sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CarControl
{
    internal static class ExceptionExtensions
    {
        /// <summary>
        /// The check is by type with `is`, so subclasses of the listed types count as critical too.
        /// Any other exception returns false.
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

                // An AggregateException is yielded itself, then each of its InnerExceptions is
                // expanded recursively in order. Its InnerException property is not followed
                // separately, because the loop ends after the expansion.
                var aggregate = exception as AggregateException;
                if (aggregate != null)
                {
                    foreach (var innerException in aggregate.InnerExceptions)
                        foreach (var ie in innerException.AsEnumerable())
                            yield return ie;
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
