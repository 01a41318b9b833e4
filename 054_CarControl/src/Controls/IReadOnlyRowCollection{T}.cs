/*
 * Typed row collection: its indexer returns T, hiding the base indexer, and it enumerates as T.
 */
using System.Collections;
using System.Collections.Generic;

namespace CarControl.Controls
{
    public interface IReadOnlyRowCollection<T> : IReadOnlyRowCollection, IEnumerable<T> where T : IRowController
    {
        T this[int index] { get; }
    }
}
