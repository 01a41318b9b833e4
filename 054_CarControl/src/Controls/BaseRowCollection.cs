/*
 * Common base of the two row collections. It owns the backing List<T>, which derived classes
 * change directly, and gives read access by index, count and enumeration. Adding, removing,
 * clearing, reordering and the Added/Removed events are left to the derived class.
 */
using System;
using System.Collections.Generic;


namespace CarControl.Controls
{
    /// <summary>
    /// Определяет базовую коллекцию
    /// </summary>
    /// <typeparam name="T">Тип данных хранимых в коллекции</typeparam>
    public abstract class BaseRowCollection<T> : IRowCollection<T> where T : IRowController
    {
        #region Events

        public abstract event EventHandler<T> Added;
        public abstract event EventHandler<T> Removed;

        #endregion Events

        #region Properties

        protected List<T> Items { get; set; }

        public abstract Object SyncRoot { get; }
        public abstract Boolean IsSynchronized { get; }

        #region IReadOnlyRowCollection

        IRowController IReadOnlyRowCollection.this[int index] => Items[index];
        public T this[int index] => Items[index];
        public int Count => Items.Count;

        #endregion IReadOnlyRowCollection

        #endregion Properties

        #region Constructors

        public BaseRowCollection()
        {
            Items = new List<T>();
        }

        #endregion Constructors

        #region Base

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Both enumerators walk a read-only wrapper over the live list, so changing the
            // collection during a foreach makes the enumerator throw.
            return Items.AsReadOnly().GetEnumerator();
        }

        #endregion Base

        #region Public methods

        #region IRowCollection

        public abstract bool Add(T item);
        bool IRowCollection.Add(IRowController item)
        {
            // The cast throws InvalidCastException when a controller of another type comes through
            // the non-generic interface.
            return Add((T)item);
        }
        public abstract bool Remove(int index);
        public abstract bool Remove(T item);
        public abstract void Clear();

        public abstract int IncreaseItem(int index);
        public abstract int DecreaseItem(int index);

        #endregion IRowCollection

        #region IReadOnlyRowCollection

        public void CopyTo(Array array, int index)
        {
            // The array must be a T[]; any other array becomes null through the as cast, and
            // List.CopyTo then throws ArgumentNullException.
            var arr = array as T[];

            Items.CopyTo(arr, index);
        }

        #endregion IReadOnlyRowCollection

        #endregion Public methods

        #region IEnumerable<T>

        public IEnumerator<T> GetEnumerator()
        {
            return Items.AsReadOnly().GetEnumerator();
        }

        #endregion IEnumerable<T>
    }
}
