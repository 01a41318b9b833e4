/*
 * Holds an image's text labels and forwards each contained label's Changed event as
 * TextLabelChanged, carrying the label's index. Every insert, replace, remove and clear runs under
 * one lock. Each one moves the Changed subscriptions to match the new contents and then notifies
 * the owning image.
 */
using System;
using System.Collections.ObjectModel;

namespace Dalledor.Imaging
{
    public sealed class TextLabelCollection : Collection<TextLabel>
    {
        #region Events

        public event EventHandler<TextLabelEventArgs> TextLabelChanged;

        #endregion

        #region Fields

        /// <summary>
        /// Notified when a label is inserted, replaced or removed, and when the labels are cleared.
        /// </summary>
        private readonly Image _owner;
        [NonSerialized]
        private readonly object _sync = new object();

        #endregion

        #region .ctor

        internal TextLabelCollection(Image owner)
        {
            Verify.Argument.IsNotNull(owner, "owner");
            _owner = owner;
        }

        #endregion

        public new TextLabel this[int index]
        {
            // Read-only replacement of the base indexer, taken under the same lock as the
            // mutations.
            get { lock (_sync) return Items[index]; }
        }

        /// <summary>
        /// Every label is unsubscribed before the list empties, so cleared labels stop raising
        /// TextLabelChanged.
        /// </summary>
        protected override void ClearItems()
        {
            lock (_sync)
            {
                var handle = _owner.Handle;
                foreach (var item in Items)
                    item.Changed -= TextLabel_OnChanged;
                base.ClearItems();
                _owner.OnChangeTextLabelCollection();
            }
        }

        protected override void InsertItem(int index, TextLabel item)
        {
            lock (_sync)
            {
                var handle = _owner.Handle;
                item.Changed += TextLabel_OnChanged;
                base.InsertItem(index, item);
                _owner.OnChangeTextLabelCollection();
            }
        }

        protected override void RemoveItem(int index)
        {
            lock (_sync)
            {
                var handle = _owner.Handle;
                // The indexer takes _sync again. A C# lock is reentrant for the same thread, so
                // this nested lock does not block.
                var oldValue = this[index];
                oldValue.Changed -= TextLabel_OnChanged;
                base.RemoveItem(index);
                _owner.OnChangeTextLabelCollection();
            }
        }

        /// <summary>
        /// The old label is unsubscribed before the new one is subscribed, so setting the same
        /// label at its own index leaves exactly one subscription.
        /// </summary>
        protected override void SetItem(int index, TextLabel item)
        {
            lock (_sync)
            {
                var handle = _owner.Handle;
                var oldValue = this[index];
                oldValue.Changed -= TextLabel_OnChanged;
                item.Changed += TextLabel_OnChanged;
                base.SetItem(index, item);
                _owner.OnChangeTextLabelCollection();
            }
        }

        /// <summary>
        /// A label added twice is subscribed twice, so one change raises TextLabelChanged twice,
        /// each time with the first index IndexOf finds.
        /// </summary>
        private void TextLabel_OnChanged(object sender, EventArgs e)
        {
            var index = IndexOf((TextLabel) sender);
            TextLabelChanged?.Invoke(this, new TextLabelEventArgs(index));
        }
    }

    public sealed class TextLabelEventArgs : EventArgs
    {
        public TextLabelEventArgs(int index)
        {
            Index = index;
        }

        public int Index { get; }
    }
}
