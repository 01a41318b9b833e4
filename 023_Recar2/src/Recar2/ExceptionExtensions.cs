using System.Collections.Generic;

namespace Recar2;

/// <summary>
/// Extension helpers for classifying and flattening exceptions.
/// </summary>
internal static class ExceptionExtensions
{
    /// <summary>
    /// Checks the exception whether it is critical for the application.
    /// </summary>
    /// <remarks>
    /// Method returns <see langword="true"/>, if this exception is of type:
    /// <para><see cref="System.NullReferenceException"/> </para>
    /// <para><see cref="System.StackOverflowException"/> </para>
    /// <para><see cref="System.OutOfMemoryException"/> </para>
    /// <para><see cref="System.Threading.ThreadAbortException"/> </para>
    /// <para><see cref="System.IndexOutOfRangeException"/> </para>
    /// <para><see cref="System.AccessViolationException"/> </para>
    /// Otherwise it returns <see langword="false"/>. 
    /// </remarks>
    /// <param name="exception">The exception to check.</param>
    /// <returns>
    /// <see langword="true"/>, if the exception is critical for the application;
    /// otherwise <see langword="false"/>.
    /// </returns>
    public static bool IsCritical(this System.Exception exception)
    {
        return exception is System.NullReferenceException
                            or System.StackOverflowException
                            or System.OutOfMemoryException
                            or System.Threading.ThreadAbortException
                            or System.IndexOutOfRangeException
                            or System.AccessViolationException;
    }

    /// <summary>
    /// Returns an enumeration of exceptions that occurred.
    /// </summary>
    /// <param name="exception">The target exception.</param>
    /// <returns>An enumeration of exceptions that occurred.</returns>
    public static IEnumerable<System.Exception> AsEnumerable(this System.Exception exception)
    {
        // Walks the exception chain depth-first, yielding each exception before its inner ones. A
        // null argument yields an empty sequence.
        while (exception is not null)
        {
            yield return exception;

            // An aggregate is expanded through all its InnerExceptions recursively, not just
            // InnerException. This loop does not advance past it, so the method returns right
            // after the nested exceptions.
            if(exception is System.AggregateException aggregateException)
            {
                foreach (var innerException in aggregateException.InnerExceptions)
                {
                    foreach (var nested in AsEnumerable(innerException))
                    {
                        yield return nested;
                    }
                }

                yield break;
            }
            else
            {
                // For non-aggregate exceptions the chain follows the single InnerException until
                // it reaches null.
                exception = exception.InnerException;
            }
        }
    }
}
