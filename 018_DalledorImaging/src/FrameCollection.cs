/*
 * Keeps the ordered list of frames that belong to one FrameImage and keeps that image in step with
 * it. Every insert, replace, remove and clear runs under one lock, hooks or unhooks the frame's
 * location, size and visibility events and its ParentImage link, then calls the parent's
 * OnChangeFrameCollection. Changes made to a single frame come back through Frame_OnChanged, which
 * re-raises them as FrameChanged carrying the frame's current index. Removal and clearing also
 * keep the parent's SelectedFrameIndex pointing at the same frame, or at -1 once that frame is
 * gone.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Dalledor.Framework;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Collection of <see cref="Frame"/> objects.
    /// </summary>
    public sealed class FrameCollection : Collection<Frame>
    {
        private readonly FrameImage _parent;

        /// <summary>
        /// Occurs when some change in collection.
        /// </summary>
        public event EventHandler<FrameEventArgs> FrameChanged;

        [NonSerialized]
        private readonly object _sync = new object();

        /// <summary>
        /// The parent is fixed for the collection's lifetime; each frame added gets it as
        /// ParentImage, which the frame's RangeRect reads to limit its bounds.
        /// </summary>
        internal FrameCollection(FrameImage parent)
        {
            Verify.Argument.IsNotNull(parent, "parent");
            _parent = parent;
        }

        /// <summary>
        /// Gets the <see cref="Frame"/> object at the specified index.
        /// </summary>
        public Frame this[int index]
        {
            // Reads under the same lock the mutating overrides take; the lock is a Monitor, which
            // is reentrant, so RemoveItem and SetItem can call this indexer while already holding
            // it.
            get { lock(_sync) return Items[index]; }
        }

        /// <summary>
        /// Adds the specified frame with additional information about locking status.
        /// </summary>
        /// <param name="item">The frame.</param>
        /// <param name="locked">Lock flag.</param>
        public void Add(Frame item, bool locked)
        {
            // Locked is set before the item goes through InsertItem, so the flag is already in
            // place when the parent is notified.
            item.Locked = locked;
            Add(item);
        }

        protected override void ClearItems()
        {
            lock (_sync)
            {
                IntPtr h = _parent.Handle;

                foreach (var frame in Items)
                    UnsubscribeEvents(frame);

                base.ClearItems();

                _parent.SelectedFrameIndex = -1;
                _parent.OnChangeFrameCollection();
            }
        }

        protected override void InsertItem(int index, Frame item)
        {
            lock (_sync)
            {
                IntPtr h = _parent.Handle;

                SubscribeEvents(item);
                base.InsertItem(index, item);
                _parent.OnChangeFrameCollection();
            }
        }

        protected override void RemoveItem(int index)
        {
            lock (_sync)
            {
                IntPtr h = _parent.Handle;

                // The frame is fetched before base.RemoveItem so its handlers can still be
                // detached from it.
                Frame frame = this[index];
                UnsubscribeEvents(frame);
                base.RemoveItem(index);

                // Removing the selected frame clears the selection; removing an earlier frame
                // shifts the stored index down by one.
                if (index == _parent.SelectedFrameIndex)
                    _parent.SelectedFrameIndex = -1;
                else if (index < _parent.SelectedFrameIndex)
                    _parent.SelectedFrameIndex = _parent.SelectedFrameIndex - 1;
                _parent.OnChangeFrameCollection();
            }
        }

        protected override void SetItem(int index, Frame item)
        {
            lock (_sync)
            {
                IntPtr h = _parent.Handle;

                Frame oldFrame = this[index];
                UnsubscribeEvents(oldFrame);

                SubscribeEvents(item);
                base.SetItem(index, item);
                _parent.OnChangeFrameCollection();
            }
        }

        private void SubscribeEvents(Frame frame)
        {
            frame.ParentImage = _parent;
            frame.SetBounds(frame.Rect.X, frame.Rect.Y, frame.Rect.Width, frame.Rect.Height, BoundsSpecified.All);
            frame.LocationChanged += Frame_OnChanged;
            frame.SizeChanged += Frame_OnChanged;
            frame.VisibleChanged += Frame_OnChanged;
        }

        /// <summary>
        /// Clearing ParentImage makes a removed frame's RangeRect fall back to its own stored range
        /// only.
        /// </summary>
        private void UnsubscribeEvents(Frame frame)
        {
            frame.ParentImage = null;
            frame.LocationChanged -= Frame_OnChanged;
            frame.SizeChanged -= Frame_OnChanged;
            frame.VisibleChanged -= Frame_OnChanged;
        }

        /// <summary>
        /// IndexOf returns -1 when the sender is not in the list, and that value is passed on
        /// unchanged.
        /// </summary>
        private void Frame_OnChanged(object sender, EventArgs args)
        {
            int i = IndexOf((Frame) sender);
            FrameChanged.Raise(this, new FrameEventArgs(i));
        }
    }
}
