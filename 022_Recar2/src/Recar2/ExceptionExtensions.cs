/*
 * Decides which exceptions count as critical, so that catch filters such as "IsCritical() ==
 * false" let those pass through uncaught, and flattens exception chains into a sequence.
 */
namespace Recar2
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    using Dalledor;
    using Dalledor.Verify;


    internal static class ExceptionExtensions
    {
        /// <summary>
        /// Determines whether the specified exception is critical.
        /// </summary>
        public static bool IsCritical(this Exception exception)
        {
            if (exception is NullReferenceException)
            {
                return true;
            }
            if (exception is StackOverflowException)
            {
                return true;
            }
            if (exception is OutOfMemoryException)
            {
                return true;
            }
            if (exception is ThreadAbortException)
            {
                return true;
            }
            if (exception is IndexOutOfRangeException)
            {
                return true;
            }
            if (exception is AccessViolationException)
            {
                return true;
            }
            return false;

        }


        /// <summary>
        /// Lazily yields the exception itself and then its InnerException chain. For an
        /// AggregateException it yields each inner exception recursively, depth-first, and then
        /// stops. For example, an aggregate of A (whose inner is B) and C yields the aggregate, A,
        /// B, C. Null gives an empty sequence.
        /// </summary>
        public static IEnumerable<Exception> AsEnumerable(this Exception exception)
        {
            while (exception != null)
            {
                yield return exception;
                var aggregateException = exception as AggregateException;
                if (aggregateException != null)
                {
                    foreach (var innerException in aggregateException.InnerExceptions)
                    {
                        foreach (var e in innerException.AsEnumerable())
                        {
                            yield return e;
                        }
                    }
                    yield break;
                }
                else
                {
                    exception = exception.InnerException;
                }
            }
        }
    }
}
