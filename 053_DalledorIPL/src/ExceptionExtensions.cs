/*
 * Helpers for handling exceptions. One method classifies an exception as critical by its runtime
 * type. The other flattens an exception and its causes into one sequence, walking InnerException
 * chains and expanding every AggregateException into its inner exceptions, depth first.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Dalledor.IPL
{
	internal static class ExceptionExtensions
	{
	    /// <summary>
		///		Проверяет является ли исключение критичным.
		/// </summary>
		/// <param name="exception">Исключение.</param>
		/// <returns><c>TRUE</c> если исключение критически важно.</returns>
		public static bool IsCritical(this Exception exception)
		{
			// The is checks also match subclasses of these six types, so a derived exception
			// counts as critical as well.
			if (exception is NullReferenceException
					|| exception is StackOverflowException
					|| exception is OutOfMemoryException
					|| exception is ThreadAbortException
					|| exception is IndexOutOfRangeException
					|| exception is AccessViolationException)
			{
                return true;
			}
			return false;
		}

        /// <summary>
        ///     Предоставляет список внутренних исключений, используя рекурсивную структуру.
        /// </summary>
        public static IEnumerable<Exception> AsEnumerable(this Exception exception)
        {
            while (exception != null)
            {
                // The current exception is yielded before its causes, so the outermost exception
                // always comes first.
                yield return exception;
                if(exception is AggregateException aggregate)
                {
                    foreach (Exception inner in aggregate.InnerExceptions)
                    {
                        foreach (Exception innerInner in AsEnumerable(inner))
                        {
                            yield return innerInner;
                        }
                    }

                    // Ending the walk here, instead of following InnerException, stops the first
                    // inner exception from being yielded twice, because an AggregateException also
                    // reports its first inner exception through InnerException.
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
