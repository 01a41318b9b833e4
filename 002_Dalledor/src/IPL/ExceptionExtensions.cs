using System;
using System.Collections.Generic;

namespace Dalledor.IPL
{
    /// <summary>
    /// <see cref="Exception"/> extensions.
    /// </summary>
    internal static class ExceptionExtensions
    {
        /// <summary>
        /// Reports the exception types after which state may be undefined, so callers should not
        /// catch and carry on after them.
        /// </summary>
        public static bool IsCritical(this Exception exception)
        {
            // judge by the exception type, due to throw code that could cause undefined state
            if (exception is NullReferenceException ||
                exception is StackOverflowException ||
                exception is OutOfMemoryException ||
                exception is System.Threading.ThreadAbortException ||
                exception is IndexOutOfRangeException ||
                exception is AccessViolationException)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns an enumerable of a given exception and all it's inner exceptions. If an exception is
        /// <see cref="AggregateException"/> and it hosts multiple inner exceptions - all of them are listed
        /// as well.
        /// </summary>
        public static IEnumerable<Exception> AsEnumerable(this Exception exception)
        {
            while (exception != null)
            {
                yield return exception;

                // An aggregate's inner exceptions are walked depth first, each with its own chain,
                // and the loop ends after its children.
                if (exception is AggregateException ae)
                {
                    foreach (var i in ae.InnerExceptions)
                    {
                        foreach (var j in i.AsEnumerable())
                        {
                            yield return j;
                        }
                    }
                    exception = null;
                }
                else
                {
                    // Follows the single inner chain until it ends in null.
                    exception = exception.InnerException;
                }
            }
        }
    }
}
