/*
 * Decides which exceptions count as critical and flattens an exception with its inner exceptions
 * into one sequence.
 */
namespace Recar2;

internal static class ExceptionExtensions
{
	public static bool IsCritical(this Exception exception)
	{
		 if (exception is NullReferenceException ||
			exception is StackOverflowException ||
			exception is OutOfMemoryException ||
			exception is ThreadAbortException ||
			exception is IndexOutOfRangeException ||
			exception is AccessViolationException)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// An AggregateException's inner exceptions are walked recursively, after which its own
	/// InnerException chain is not followed; null yields nothing.
	/// </summary>
	public static IEnumerable<Exception> AsEnumerable(this Exception exception)
	{
		while (exception is not null)
		{
			yield return exception;

			if (exception is AggregateException aggregateException)
			{
				foreach (var innerException in aggregateException.InnerExceptions)
				{
					foreach (var exc in innerException.AsEnumerable())
					{
						yield return exc;
					}
				}

				break;
			}
			else
			{
				exception = exception.InnerException!;
			}
		}
	}
}
