/*
 * Helpers for exception handling: a test that sorts certain runtime exception types out as
 * critical, so catch filters can let them propagate, and a lazy walk that flattens an exception
 * together with all of its inner exceptions.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.Video
{
    internal static class ExceptionExtensions
    {
        /// <summary>
        /// True only for the six listed types or their subclasses; WicImageTimestampExtractor uses
        /// it in a catch filter so these are not swallowed.
        /// </summary>
        public static bool IsCritical(this Exception exception)
        {
            return exception is NullReferenceException ||
                exception is StackOverflowException ||
                exception is OutOfMemoryException ||
                exception is System.Threading.ThreadAbortException ||
                exception is IndexOutOfRangeException ||
                exception is AccessViolationException;
        }

        /// <summary>
        /// Depth-first and lazy, outer exception first; a null argument yields an empty sequence.
        /// For A with inner B with inner C the order is A, B, C.
        /// </summary>
        public static IEnumerable<Exception> AsEnumerable(this Exception exception)
        {
            while (exception != null)
            {
                yield return exception;
                // An AggregateException yields itself and then recurses into each entry of
                // InnerExceptions; its single InnerException is not followed separately, since
                // that is the first of InnerExceptions.
                if (exception is AggregateException aggregateException)
                {
                    foreach (var innerException in aggregateException.InnerExceptions)
                    {
                        foreach (var ex in innerException.AsEnumerable())
                            yield return ex;
                    }
                    // Ends the loop because the recursion has already covered every branch.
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
