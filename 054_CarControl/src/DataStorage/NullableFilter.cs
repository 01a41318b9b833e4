/*
 * Wraps an optional value of any struct type as a filter; Value may be null.
 */
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class NullableFilter<T> : IFilter
        where T : struct
    {
        [CanBeNull]
        public T? Value { get; }

        public NullableFilter(T? value)
        {
            Value = value;
        }
    }
}
