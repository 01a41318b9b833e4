/*
 * Wraps a delegate predicate that decides whether an item of T passes.
 */
using System;

namespace CarControl.Controls
{
    public interface IFilter<T>
    {
        Func<T, bool> Predicate { get; }
    }
}
