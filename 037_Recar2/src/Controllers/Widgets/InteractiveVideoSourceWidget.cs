/*
 * Lays out the actions of the channel's source as buttons in one row and rebuilds them whenever
 * the source or its action set changes. SetSource is the single place that moves the
 * ActionsChanged subscription; attach, an image source change, detach and dispose all go through
 * it. Each rebuild discards every child and places items left to right at y 0, advancing by each
 * item's width plus a spacing. For example, with a spacing of 5 and items 30 and 60 wide, they sit
 * at 0 and 35 and the widget is 95 wide.
 */
using System;
using System.Drawing;
using System.Linq;
using Dalledor.Framework;
using Dalledor.Video.Interactive;
using Dalledor.Widgets;
using Recar2.Core;

namespace Recar2.Controllers.Widgets
{
    /// <summary>
    /// Shows the actions of the channel's video source, when the source is interactive, as a row of
    /// buttons: actions of one group sit together on a titled group panel, actions without a group
    /// stand alone. The widget resizes to fit its buttons.
    /// </summary>
    internal sealed class InteractiveVideoSourceWidget : VideoChannelWidgetBase
    {
        private IInteractiveVideoSource _source;

        public InteractiveVideoSourceWidget() : base(WidgetFlags.None)
        {
        }

        protected override void AttachToVideoChannel(IVideoChannel videoChannel)
        {
            videoChannel.ImageSourceChanged += OnImageSourceChanged;
            // A source that is not interactive casts to null, which leaves the widget empty.
            SetSource(videoChannel.ImageSource as IInteractiveVideoSource);
            base.AttachToVideoChannel(videoChannel);
        }

        protected override void DetachFromVideoChannel(IVideoChannel videoChannel)
        {
            // Unhooked before the source is cleared, so a late source change cannot subscribe
            // again.
            videoChannel.ImageSourceChanged -= OnImageSourceChanged;
            SetSource(null);
            base.DetachFromVideoChannel(videoChannel);
        }

        private void OnImageSourceChanged(object sender, EventArgs e)
        {
            // VideoChannel may already be null here, which clears the source.
            SetSource(VideoChannel?.ImageSource as IInteractiveVideoSource);
        }

        private void SetSource(IInteractiveVideoSource source)
        {
            // Returns early when the same source is reported again, so its buttons are not rebuilt
            // needlessly.
            if (_source == source)
                return;

            // The old source is unhooked before the new one is hooked, so only the current
            // source's changes trigger a rebuild.
            if (_source != null)
                _source.ActionsChanged -= OnActionsChanged;
            _source = source;
            if (_source != null)
                _source.ActionsChanged += OnActionsChanged;

            RebuildButtons();
        }

        private void OnActionsChanged(object sender, EventArgs e)
        {
            RebuildButtons();
        }

        private void RebuildButtons()
        {
            // Old buttons are dropped rather than reused, because the action list may differ
            // completely.
            Children.Clear();

            var spacing = DpiConverter.DefaultToCurrent.RescaleX(5);
            var titleHeight = DpiConverter.DefaultToCurrent.RescaleY(15);
            var width = 0;
            var height = 0;

            // With no source or no actions, nothing is added and the size computed below becomes
            // (0, 0).
            var actions = _source?.Actions;
            if (actions != null)
            {
                // Groups keep the order in which their first action comes.
                foreach (var byGroup in actions.GroupBy(a => a.Group))
                {
                    Widget item;
                    // Actions without a group each get their own button directly in the row.
                    if (byGroup.Key == null)
                    {
                        foreach (var action in byGroup)
                        {
                            item = new VideoSourceActionButton(action) { Location = new Point(width, 0) };
                            Children.Add(item);
                            width += item.Width + spacing;
                            height = Math.Max(height, item.Height);
                        }
                        continue;
                    }

                    // Buttons inside a group use the group's own coordinates: they start at x 0
                    // below the title and sit edge to edge with no spacing.
                    var group = new VideoSourceActionButtonGroup(byGroup.Key) { Location = new Point(width, 0) };
                    var x = 0;
                    var buttonHeight = 0;
                    foreach (var action in byGroup)
                    {
                        var button = new VideoSourceActionButton(action) { Location = new Point(x, titleHeight) };
                        group.Children.Add(button);
                        x += button.Width;
                        buttonHeight = Math.Max(buttonHeight, button.Height);
                    }
                    // The group is at least 60 px wide at default scale: two 20 px buttons give x
                    // = 40, so the width becomes 60, and the height is the title plus the tallest
                    // button.
                    group.Size = new Size(Math.Max(x, DpiConverter.DefaultToCurrent.RescaleX(60)), titleHeight + buttonHeight);
                    item = group;
                    Children.Add(item);
                    width += item.Width + spacing;
                    height = Math.Max(height, item.Height);
                }
            }

            // The spacing after the last item is not part of the widget.
            Size = new Size(Math.Max(0, width - spacing), height);
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            // Drops the ActionsChanged subscription, so a source that outlives the widget stops
            // calling into it.
            if (disposing)
                SetSource(null);
            base.Dispose(disposing);
        }
    }
}
