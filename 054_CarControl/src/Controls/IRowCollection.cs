/*
 * A mutable row collection: clear, add, remove by index, and IncreaseItem or DecreaseItem on an
 * index, each returning an int.
 */
namespace CarControl.Controls
{
    public interface IRowCollection : IReadOnlyRowCollection
    {
        void Clear();
        bool Add(IRowController item);
        bool Remove(int index);
        int IncreaseItem(int index);
        int DecreaseItem(int index);
    }
}
