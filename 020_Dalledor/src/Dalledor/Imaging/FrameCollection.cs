/*
 * Holds the frames of one FrameImage and binds each to it: inserting or replacing a frame sets its
 * ParentImage and subscribes to its location, size and visibility events, and removing or clearing
 * undoes that. Every such change notifies the parent through OnChangeFrameCollection, and removals
 * shift the parent's selected index so it keeps pointing at the same frame. Changes of a contained
 * frame are forwarded as FrameChanged carrying that frame's current index.
 */
using System;
using System.Collections.ObjectModel;
using Dalledor.Verify;
using System.Windows.Forms;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Определяет коллекцию для хранения рамок.
    /// </summary>
    /// <seealso cref="FrameImage.Frames">FrameImage.Frames</seealso>
    public sealed class FrameCollection : Collection<Frame>
    {   
        public event EventHandler<FrameEventArgs> FrameChanged;

        private readonly FrameImage _parent;

        [NonSerialized]
        private readonly object _sync = new object();

        internal FrameCollection(FrameImage parent)
        {
            Argument.IsNotNull(parent, "parent");            
            _parent = parent;
        }

        /// <summary>
        /// Hides the base indexer with a read-only one, so a FrameCollection variable cannot assign
        /// by index; assignment through Collection or IList references still reaches SetItem.
        /// </summary>
        public new Frame this[int index]
        {
            get
            {
                lock (_sync)
                {
                    return Items[index];
                }
            }
        }

        /// <summary>
        /// Добавляет указанный пользователем виртуальный фрейм в текущую коллекцию и присваивает ему
        /// значения указанного пользователем типа блокировки.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="locked"></param>
        public void Add(Frame item, bool locked)
        {
            item.Locked = locked;
            Add(item);
        }

        protected override void ClearItems()
        {
            lock (_sync)
            {
                // Reading Handle makes WinForms create the parent's window handle if it has none
                // yet.
                IntPtr hwnd = _parent.Handle;
                foreach (Frame frame in Items)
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
                IntPtr hwnd = _parent.Handle;
                SubscribeEvents(item);
                base.InsertItem(index, item);
                _parent.OnChangeFrameCollection();
            }
        }

        protected override void RemoveItem(int index)
        {
            lock (_sync)
            {
                IntPtr hwnd = _parent.Handle;
                var frame = this[index];
                UnsubscribeEvents(frame);
                base.RemoveItem(index);

                // Selection follows the removed position: removing the selected index clears it,
                // and removing an earlier one shifts it down, e.g. selected 3 with index 1 removed
                // becomes 2.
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
                IntPtr hwnd = _parent.Handle;
                var oldFrame = this[index];
                UnsubscribeEvents(oldFrame);
                SubscribeEvents(item);
                base.SetItem(index, item);
                _parent.OnChangeFrameCollection();
            }
        }

        private void SubscribeEvents(Frame frame)
        {
            // From here on the frame's RangeRect includes the parent's range.
            frame.ParentImage = _parent;
            frame.SetBounds(frame.Rect.X, frame.Rect.Y,
                frame.Rect.Width, frame.Rect.Height, BoundsSpecified.All);
            frame.LocationChanged += OnFrameChanged;
            frame.SizeChanged += OnFrameChanged;
            frame.VisibleChanged += OnFrameChanged;
        }

        private void UnsubscribeEvents(Frame frame)
        {
            frame.ParentImage = null;
            frame.LocationChanged -= OnFrameChanged;
            frame.SizeChanged -= OnFrameChanged;
            frame.VisibleChanged -= OnFrameChanged;
        }

        private void OnFrameChanged(object sender, EventArgs args)
        {
            var frame = sender as Frame;
            if (frame == null)
                return;
            // IndexOf searches the list, so the reported index is the frame's position at the time
            // of the change.
            int frameIndex = IndexOf(frame);
            if (FrameChanged != null)
                FrameChanged(this, new FrameEventArgs(frameIndex));
        }
    }
}
