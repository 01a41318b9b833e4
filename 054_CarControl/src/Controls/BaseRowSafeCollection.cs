/*
 * Row collection for use with a SynchronizationContext. List changes are made under a lock on
 * SyncRoot, and Added/Removed are raised through the context: queued with Post by default, or run
 * with Send when IsSynchronizationPost is false. Without a context a plain SynchronizationContext
 * is used, whose Post queues to the thread pool and whose Send runs inline. Events are raised
 * after the lock is released, so handlers never run while it is held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;


namespace CarControl.Controls
{
    /// <summary>
    /// Определяет базовый класс потокобезопасной коллекции
    /// </summary>
    /// <typeparam name="T">Тип данных хранимых в коллекции</typeparam>
    public class BaseRowSafeCollection<T> : BaseRowCollection<T>
        where T : IRowController
    {
        #region Events

        public override event EventHandler<T> Added;
        private void AddedInvoke(T item)
        {
            Added?.Invoke(this, item);
        }
        public override event EventHandler<T> Removed;
        private void RemovedInvoke(T item)
        {
            Removed?.Invoke(this, item);
        }

        #endregion Events

        #region Properties

        protected SynchronizationContext SynchronizationContext { get; set; }

        public Boolean IsSynchronizationPost
        {
            get => _isSynchronizationPost;
            set
            {
                if (_isSynchronizationPost != value)
                {
                    _isSynchronizationPost = value;

                    // The Added/Removed delegates are rebuilt only when the value actually
                    // changes.
                    UpdateDelegates();
                }
            }
        }

        public override Object SyncRoot { get; }
        public override Boolean IsSynchronized { get; }

        #endregion Properties

        #region Constructors

        public BaseRowSafeCollection(SynchronizationContext synchronizationContext = null)
        {
            SynchronizationContext = synchronizationContext ?? new SynchronizationContext();

            SyncRoot = new object();
            // The field starts false, so assigning true here counts as a change and creates the
            // invoke delegates that Add and Remove call.
            IsSynchronizationPost = true;
            IsSynchronized = true;
        }

        #endregion Constructors

        #region Public methods

        #region IRowCollection

        public override bool Add(T item)
        {
            if (item is null)
            {
                return false;
            }

            lock (SyncRoot)
            {
                Items.Add(item);
            }

            // Raised outside the lock; with Post, the handler may run after later changes to the
            // list.
            _addedInvoke(item);

            return true;
        }
        public override bool Remove(int index)
        {
            if (index < 0 || index >= Items.Count)
            {
                return false;
            }

            T item;

            lock (SyncRoot)
            {
                // Reading and removing share one lock, so the item reported in Removed is the one
                // taken out.
                item = Items[index];

                Items.RemoveAt(index);
            }

            _removedInvoke(item);

            return true;
        }
        public override bool Remove(T item)
        {
            if (item is null || Count == 0)
            {
                return false;
            }

            Boolean result;

            lock (SyncRoot)
            {
                result = Items.Remove(item);
            }

            _removedInvoke(item);

            return result;
        }
        public override void Clear()
        {
            // Clearing raises no Removed events, so subscribers are not told about the dropped
            // items.
            lock (SyncRoot)
            {
                Items.Clear();
            }
        }

        public override int IncreaseItem(int index)
        {
            // Moves an item one place toward the front. Example: index 3 of six items goes to 2
            // and 2 is returned; index 0 finds no element at -1 through ElementAtOrDefault and
            // returns -1.
            if (index < 0 || index > Items.Count - 1)
            {
                return -1;
            }

            var item = Items[index];

            if (Items.ElementAtOrDefault(index - 1) is null)
            {
                return -1;
            }

            lock (SyncRoot)
            {
                Items.Remove(item);
                Items.Insert(index - 1, item);
            }

            return index - 1;
        }
        public override int DecreaseItem(int index)
        {
            // The bound excludes Count - 1, so the last item returns -1. Example: index 2 of six
            // items moves to 3.
            if (index < 0 || index >= Items.Count - 1)
            {
                return -1;
            }

            var item = Items[index];

            if (Items.ElementAtOrDefault(index + 1) is null)
            {
                return -1;
            }

            lock (SyncRoot)
            {
                Items.Remove(item);
                Items.Insert(index + 1, item);
            }

            return index + 1;
        }

        #endregion IRowCollection

        #endregion Public methods

        #region Protected methods

        protected virtual void UpdateDelegates()
        {
            if (_isSynchronizationPost)
            {
                // Each delegate captures the item in a closure passed to the context; the state
                // argument stays null.
                _addedInvoke = new Action<T>((x) => SynchronizationContext.Post((state) => { AddedInvoke(x); }, null));
                _removedInvoke = new Action<T>((x) => SynchronizationContext.Post((state) => { RemovedInvoke(x); }, null));
            }
            else
            {
                _addedInvoke = new Action<T>((x) => SynchronizationContext.Send((state) => { AddedInvoke(x); }, null));
                _removedInvoke = new Action<T>((x) => SynchronizationContext.Send((state) => { RemovedInvoke(x); }, null));
            }
        }

        #endregion Protected methods

        #region Fields

        private Boolean _isSynchronizationPost;

        private Action<T> _addedInvoke;
        private Action<T> _removedInvoke;

        #endregion Fields
    }
}
