/*
 * Helpers for exception handling: one classifies exceptions as critical, and the other flattens an
 * exception and its inner exceptions into one lazy sequence.
 */
using System.Collections.Generic;

namespace Recar2
{
    internal static class ExceptionExtensions
    {
        /// <summary>
        /// Matches by type with "is", so subclasses of the listed types also count as critical.
        /// </summary>
        public static bool IsCritical( this System.Exception exception )
        {
            if( exception is System.NullReferenceException ||
                exception is System.StackOverflowException ||
                exception is System.OutOfMemoryException ||
                exception is System.Threading.ThreadAbortException ||
                exception is System.IndexOutOfRangeException ||
                exception is System.AccessViolationException )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Yields the exception first, then walks InnerException; for an AggregateException it
        /// instead recurses depth-first into each of its InnerExceptions and stops. A null start
        /// yields nothing, and nothing runs until enumeration.
        /// </summary>
        public static IEnumerable<System.Exception> AsEnumerable( this System.Exception exception )
        {
            while( exception != null )
            {
                yield return exception;

                var aggregateException = exception as System.AggregateException;
                if( aggregateException != null )
                {
                    foreach( var inner in aggregateException.InnerExceptions )
                    {
                        foreach( var ex in inner.AsEnumerable() )
                        {
                            yield return ex;
                        }
                    }
                    // Ends the outer walk, since the aggregate's inner exceptions were all visited
                    // above.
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
