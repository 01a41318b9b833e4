using System;
using System.Collections.Generic;
using System.Threading;


namespace CarControl
{
    internal static class ExceptionExtensions
    {
        /// <summary>
        ///   Проверяет, является ли <paramref name="exception" /> критическим.
        /// </summary>
        /// <param name="exception"> Проверяемое исключение. </param>
        /// <returns> Если исключение критическое то возвращает <c> true </c> , в противном случае <c> false </c> . </returns>
        public static bool IsCritical(this Exception exception)
        {
            // Only these types count as critical; any other exception, and null, gives false.
            if (exception is NullReferenceException)
                return true;

            if (exception is StackOverflowException)
                return true;

            if (exception is OutOfMemoryException)
                return true;

            if (exception is ThreadAbortException)
                return true;

            if (exception is IndexOutOfRangeException)
                return true;

            if (exception is AccessViolationException)
                return true;

            return false;
        }

        /// <summary>
        ///   Разворачивает такие составные исключения, как <see cref="AggregateException" />  в <see cref="IEnumerable{Exception}" /> .
        /// </summary>
        /// <param name="exception"> Разворачиваемое исключение. </param>
        /// <returns> </returns>
        public static IEnumerable<Exception> AsEnumerable(this Exception exception)
        {
            // Yields the exception first. An empty sequence results for null.
            while (exception != null)
            {
                yield return exception;

                AggregateException aggregateException = exception as AggregateException;

                if (aggregateException != null)
                {
                    // Each aggregated exception is unwrapped depth-first.
                    foreach (var innerException in aggregateException.InnerExceptions)
                    {
                        foreach (var aggregatedException in innerException.AsEnumerable())
                        {
                            yield return aggregatedException;
                        }
                    }

                    // The chain stops here because InnerException of an AggregateException is the
                    // first of InnerExceptions, which is already yielded above.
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
