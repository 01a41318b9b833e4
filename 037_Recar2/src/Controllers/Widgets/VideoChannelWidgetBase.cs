/*
 * Base class for widgets bound to one video channel. Setting VideoChannel detaches the old
 * channel, stores the new one and attaches it. It then passes the same channel to each child that
 * is also a VideoChannelWidgetBase, raises VideoChannelChanged and invalidates. Subclasses
 * override attach and detach to subscribe to channel events or take channel objects. Dispose
 * detaches the current channel and disposes disposable children.
 */
using System;
using Dalledor;
using Dalledor.Widgets;
using Recar2.Core;

namespace Recar2.Controllers.Widgets
{
    internal abstract class VideoChannelWidgetBase : Widget, IDisposable
    {
        public event EventHandler VideoChannelChanged
        {
            // Handlers are kept in the Events store under the static VideoChannelChangedEvent key,
            // not in a delegate field.
            add { Events.AddHandler(VideoChannelChangedEvent, value); }
            remove { Events.RemoveHandler(VideoChannelChangedEvent, value); }
        }

        protected virtual void OnVideoChannelChanged(EventArgs e)
        { Events.Raise(this, VideoChannelChangedEvent, e); }

        protected VideoChannelWidgetBase(WidgetFlags flags = WidgetFlags.None)
            : base(flags)
        {
        }

        [CanBeNull]
        public IVideoChannel VideoChannel
        {
            get => _videoChannel;

            set
            {
                // Setting the channel on a disposed widget throws, even when the value is
                // unchanged.
                Verify.State.IsNotDisposed(this, IsDisposed);

                // Assigning the current value, including null over null, does nothing: no detach,
                // no event and no repaint.
                if (_videoChannel != value)
                {
                    // Detach runs while _videoChannel still holds the old channel, and attach runs
                    // after the new one is stored, so overrides that read VideoChannel see the
                    // matching channel.
                    if (_videoChannel != null)
                    {
                        DetachFromVideoChannel(_videoChannel);
                    }

                    _videoChannel = value;

                    if (_videoChannel != null)
                    {
                        AttachToVideoChannel(_videoChannel);
                    }

                    if (HasChildren)
                    {
                        // Each matching child's own setter passes the value on again, so the
                        // channel, or null, reaches the whole subtree of such widgets.
                        foreach (var childWidget in Children)
                        {
                            if (childWidget is VideoChannelWidgetBase widget)
                            {
                                widget.VideoChannel = value;
                            }
                        }
                    }

                    OnVideoChannelChanged(EventArgs.Empty);
                    Invalidate();
                }
            }
        }

        protected virtual void DetachFromVideoChannel(IVideoChannel videoChannel) { }

        protected virtual void AttachToVideoChannel(IVideoChannel videoChannel) { }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Освобождает используемые ресурсы.
        /// </summary>
        /// <param name="disposing"> Признак того, что ресурсы можно освободить. </param>
        protected virtual void Dispose(bool disposing)
        {
            // Undoes the subclass attach for the current channel, then disposes each child that
            // implements IDisposable.
            if (VideoChannel != null)
            {
                DetachFromVideoChannel(VideoChannel);
            }

            if (HasChildren)
            {
                foreach (var childWidget in Children)
                {
                    (childWidget as IDisposable)?.Dispose();
                }
            }
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            // Runs Dispose(true) at most once; later calls do nothing.
            if (!IsDisposed)
            {
                Dispose(true);
                IsDisposed = true;
            }
        }

        private IVideoChannel _videoChannel;

        private static readonly object VideoChannelChangedEvent = new object();
    }
}
