/*
 * A non-generic row collection, indexed by position to row controllers.
 */
using System.Collections;

namespace CarControl.Controls
{
    public interface IReadOnlyRowCollection : ICollection
    {
        IRowController this[int index] { get; }
    }
}
