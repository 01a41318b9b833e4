/*
 * Typed mutable row collection; unlike the base, Remove here takes an item of T instead of an
 * index, and Add takes a T.
 */
namespace CarControl.Controls
{
    public interface IRowCollection< T> : IReadOnlyRowCollection<T>, IRowCollection where T : IRowController
    {
        void Clear();
        bool Add(T item);
        bool Remove(T item);
        int IncreaseItem(int index);
        int DecreaseItem(int index);
    }
}
