/*
 * Row collection without locking or marshalling. Each change works on the list directly, and
 * Added/Removed are raised synchronously on the calling thread before the method returns. It is
 * the collection used when no SynchronizationContext is given and the type produced by the
 * RowCollectionExtensions conversions.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace CarControl.Controls
{
    /// <summary>
    /// Определяет базовый класс потенциально небезопасной коллекции
    /// </summary>
    /// <typeparam name="T">Тип данных хранимых в коллекции</typeparam>
    public class BaseUnsafeRowCollection<T> : BaseRowCollection<T>
        where T : IRowController
    {
        #region Events

        public override event EventHandler<T> Added;

        public override event EventHandler<T> Removed;

        #endregion Events

        #region Properties

        /// <summary>
        /// Nothing assigns these, so SyncRoot stays null and IsSynchronized stays false.
        /// </summary>
        public override Object SyncRoot { get; }
        public override Boolean IsSynchronized { get; }

        #endregion Properties

        #region Constructors

        public BaseUnsafeRowCollection()
        {
        }

        #endregion Constructors

        #region Public methods

        #region IRowCollection

        public override Boolean Add(T item)
        {
            if (item is null)
            {
                return false;
            }

            Items.Add(item);

            // Handlers run inside Add after the item is already in the list, so they see the new
            // Count.
            Added?.Invoke(this, item);

            return true;
        }
        public override Boolean Remove(int index)
        {
            if (index < 0 || index >= Items.Count)
            {
                return false;
            }

            T item = Items[index];

            Items.RemoveAt(index);

            Removed?.Invoke(this, item);

            return true;
        }
        public override Boolean Remove(T item)
        {
            if (item is null || Count == 0)
            {
                return false;
            }

            Boolean result = Items.Remove(item);

            Removed?.Invoke(this, item);

            return result;
        }
        public override void Clear()
        {
            // No Removed events are raised for cleared items.
            Items.Clear();
        }

        public override Int32 IncreaseItem(Int32 index)
        {
            if (index < 0 || index > Items.Count - 1)
            {
                return -1;
            }

            T item = Items[index];

            // Index 0 has no element before it and returns -1; otherwise the item swaps with its
            // predecessor and the new index is returned, so index 3 returns 2.
            if (Items.ElementAtOrDefault(index - 1) != null)
            {
                Items.Remove(item);
                Items.Insert(index - 1, item);

                return index - 1;
            }

            return -1;
        }
        public override Int32 DecreaseItem(Int32 index)
        {
            // Index Count - 1 fails this bound, so the last item cannot move down.
            if (index < 0 || index >= Items.Count - 1)
            {
                return -1;
            }

            T item = Items[index];

            if (Items.ElementAtOrDefault(index + 1) != null)
            {
                Items.Remove(item);
                Items.Insert(index + 1, item);

                return index + 1;
            }

            return -1;
        }

        #endregion IRowCollection

        #endregion Public methods
    }
}
