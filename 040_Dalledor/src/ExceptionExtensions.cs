/*
 * Sorts exceptions into critical ones, meaning six fixed runtime failure types, and all others.
 */
using System;

namespace Dalledor
{
    internal static class ExceptionExtensions
    {
        public static bool IsCritical(this Exception exception)
        {
            // Null gives false; derived types match too, so InsufficientMemoryException counts as
            // critical.
            return exception is NullReferenceException ||
                exception is StackOverflowException ||
                exception is OutOfMemoryException ||
                exception is System.Threading.ThreadAbortException ||
                exception is IndexOutOfRangeException ||
                exception is AccessViolationException;
        }
    }
}
