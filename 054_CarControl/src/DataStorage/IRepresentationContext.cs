/*
 * Looks up objects by type and id, with GetOrAdd taking a factory for ones not yet held.
 */
using System;

namespace CarControl.DataStorage
{
    public interface IRepresentationContext
    {
        T GetOrAdd<T>(long id, Func<T> factory) where T : class;

        T TryGet<T>(long id) where T : class;
    }
}
