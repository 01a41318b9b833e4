/*
 * Pairs a pooled object with a mutable reference count that callers increment and decrement
 * themselves.
 */
namespace Recar2.Algorithms.MemoryManagement
{
    internal sealed class RefCounter<T>
        where T : class
    {
        public RefCounter(T value)
        {
            Value = value;
        }

        public T Value { get; }
        public int ReferenceCount { get; set; }
    }
}
