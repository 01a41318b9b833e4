using System;
using System.Collections.Generic;
using System.Threading;

namespace Recar2
{
	/// <summary>
	/// Helpers for telling fatal runtime exceptions apart and for walking an exception's inner
	/// chain.
	/// </summary>
	internal static class ExceptionExtensions
	{
		/// <summary>
		/// Gets a value indicating whether specified exception is CLR critical exception or not.
		/// </summary>
		/// <param name="exception">Exception to handle.</param>
		/// <returns>Returns <see langword="true"/> if specified exception is CLR critical; otherwise, <see langword="false"/>.</returns>
		public static bool IsCritical(this Exception exception)
		{
			if (exception is NullReferenceException || exception is StackOverflowException || exception is OutOfMemoryException
				|| exception is ThreadAbortException || exception is IndexOutOfRangeException || exception is AccessViolationException)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns an enumerable collection of exceptions.
		/// <para>
		/// This overload allows to enumerate all the inner exceptions including aggregated ones.
		/// </para>
		/// </summary>
		/// <param name="exception">The <see cref="Exception"/> to be analyzed.</param>
		/// <returns>An enumerable collection of described exceptions.</returns>
		public static IEnumerable<Exception> AsEnumerable(this Exception exception)
		{
			// Follows InnerException links until null; a null argument yields nothing.
			while (exception != null)
			{
				yield return exception;

				// An aggregate is expanded recursively through each of its InnerExceptions, and
				// its own InnerException is not followed again, so no exception is yielded twice.
				if (exception is AggregateException aggregate)
				{
					foreach (var innerException in aggregate.InnerExceptions)
					{
						foreach (var innerInnerException in innerException.AsEnumerable())
						{
							yield return innerInnerException;
						}
					}

					break;
				}

				exception = exception.InnerException;
			}
		}
	}
}
