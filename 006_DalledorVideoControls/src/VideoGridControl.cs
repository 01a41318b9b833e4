/*
 * Stacks a VideoGrid above a VideoGridToolbar and re-raises their events as its own. The grid's
 * layout is changed only from the toolbar's SelectedLayoutChanged handler, so setting
 * VideoGridLayout here writes to the toolbar, and the grid follows when the toolbar reports the
 * change. Slot selection, the slot list, visible layouts and the processing and recording flags
 * pass straight through to the two children. Dispose unhooks every forwarding handler before
 * disposing each child.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Video.Controls
{
    [DefaultProperty(nameof(VideoGridLayout))]
    [DefaultEvent(nameof(VideoGridLayoutChanged))]
    [DesignerCategory("")]
    public class VideoGridControl : Control
    {
        /// <summary>
        /// Forwarded from the grid with this control as sender and the same argument object, so
        /// setting Cancel in a handler here cancels the grid's layout switch.
        /// </summary>
        public event EventHandler<VideoGridLayoutChangingEventArgs> VideoGridLayoutChanging
        {
            add { Events.AddHandler(VideoGridLayoutChangingEvent, value); }
            remove { Events.RemoveHandler(VideoGridLayoutChangingEvent, value); }
        }

        protected virtual void OnVideoGridLayoutChanging(VideoGridLayoutChangingEventArgs e)
        {
            ((EventHandler<VideoGridLayoutChangingEventArgs>)Events[VideoGridLayoutChangingEvent])?.Invoke(this, e);
        }

        /// <summary>
        /// Forwarded from the grid; not raised when the grid is disposed through this control,
        /// because Dispose unhooks the forwarder first.
        /// </summary>
        public event EventHandler<VideoGridLayoutChangedEventArgs> VideoGridLayoutChanged
        {
            add { Events.AddHandler(VideoGridLayoutChangedEvent, value); }
            remove { Events.RemoveHandler(VideoGridLayoutChangedEvent, value); }
        }

        protected virtual void OnVideoGridLayoutChanged(VideoGridLayoutChangedEventArgs e)
        {
            ((EventHandler<VideoGridLayoutChangedEventArgs>)Events[VideoGridLayoutChangedEvent])?.Invoke(this, e);
        }

        public event EventHandler SelectedSlotChanged
        {
            add { Events.AddHandler(SelectedSlotChangedEvent, value); }
            remove { Events.RemoveHandler(SelectedSlotChangedEvent, value); }
        }

        protected virtual void OnSelectedSlotChanged(EventArgs e)
        {
            ((EventHandler)Events[SelectedSlotChangedEvent])?.Invoke(this, e);
        }

        /// <summary>
        /// The four request events are forwarded from the toolbar with this control as sender.
        /// </summary>
        public event EventHandler ProcessingStartRequested
        {
            add { Events.AddHandler(ProcessingStartRequestedEvent, value); }
            remove { Events.RemoveHandler(ProcessingStartRequestedEvent, value); }
        }

        protected virtual void OnProcessingStartRequested(EventArgs e)
        {
            ((EventHandler)Events[ProcessingStartRequestedEvent])?.Invoke(this, e);
        }

        public event EventHandler ProcessingStopRequested
        {
            add { Events.AddHandler(ProcessingStopRequestedEvent, value); }
            remove { Events.RemoveHandler(ProcessingStopRequestedEvent, value); }
        }

        protected virtual void OnProcessingStopRequested(EventArgs e)
        {
            ((EventHandler)Events[ProcessingStopRequestedEvent])?.Invoke(this, e);
        }

        public event EventHandler RecordingStartRequested
        {
            add { Events.AddHandler(RecordingStartRequestedEvent, value); }
            remove { Events.RemoveHandler(RecordingStartRequestedEvent, value); }
        }

        protected virtual void OnRecordingStartRequested(EventArgs e)
        {
            ((EventHandler)Events[RecordingStartRequestedEvent])?.Invoke(this, e);
        }

        public event EventHandler RecordingStopRequested
        {
            add { Events.AddHandler(RecordingStopRequestedEvent, value); }
            remove { Events.RemoveHandler(RecordingStopRequestedEvent, value); }
        }

        protected virtual void OnRecordingStopRequested(EventArgs e)
        {
            ((EventHandler)Events[RecordingStopRequestedEvent])?.Invoke(this, e);
        }

        /// <summary>
        /// Static keys for the Events list; each event needs a distinct object.
        /// </summary>
        private static readonly object VideoGridLayoutChangingEvent = new object();
        private static readonly object VideoGridLayoutChangedEvent = new object();
        private static readonly object SelectedSlotChangedEvent = new object();
        private static readonly object ProcessingStartRequestedEvent = new object();
        private static readonly object ProcessingStopRequestedEvent = new object();
        private static readonly object RecordingStartRequestedEvent = new object();
        private static readonly object RecordingStopRequestedEvent = new object();

        /// <summary>
        /// Read from the grid on each access, so it reflects the current layout.
        /// </summary>
        public IReadOnlyList<VideoGridSlot> Slots => _videoGrid.Slots;
        public VideoGridSlot SelectedSlot => _videoGrid.SelectedSlot;

        public VideoGridControl() : this(DefaultVideoGridControlFactory.Instance, KnownVideoGridLayouts.Default)
        {
        }

        private readonly VideoGridToolbar _toolbar;

        private readonly VideoGrid _videoGrid;


        public IReadOnlyList<IVideoGridLayout> VisibleLayouts
        {
            get => _toolbar.VisibleLayouts;
            set => _toolbar.VisibleLayouts = value;
        }


        /// <summary>
        /// The getter reports the grid's layout, which changes only once the toolbar raises
        /// SelectedLayoutChanged and no Changing handler cancels the switch.
        /// </summary>
        [NotNull]
        public IVideoGridLayout VideoGridLayout
        {
            get => _videoGrid.VideoGridLayout;
            set
            {
                Verify.Argument.IsNotNull(value, nameof(value));
                _toolbar.SelectedLayout = value;
            }
        }

        /// <summary>
        /// The width is shared by both children; the height is 436 for the grid plus the toolbar's
        /// default height.
        /// </summary>
        private static readonly Size DefaultControlSize = new Size(749, 436 + VideoGridToolbar.DefaultControlSize.Height);

        protected override Size DefaultSize => DefaultControlSize;

        [DefaultValue("Gray")]
        public new Color BackColor
        {
            get => base.BackColor;
            set
            {
                // The grid gets the same color, since it uses BackColor for borders and for its
                // fill when it has no slots.
                _videoGrid.BackColor = value;
                base.BackColor = value;
            }
        }

        [DefaultValue(true)]
        public bool ShowToolbar
        {
            get => _toolbar.Visible;
            set
            {
                if (_toolbar.Visible != value)
                {
                    _toolbar.Visible = value;
                    if (value)
                    {
                        // A shown toolbar takes its height from the bottom of the grid: for
                        // example, a 749×470 client with a 34-pixel toolbar leaves the grid
                        // 749×436; a hidden toolbar lets the grid fill the client area.
                        Rectangle videoGridBounds = ClientRectangle;
                        videoGridBounds.Height -= _toolbar.Height;
                        _videoGrid.Bounds = videoGridBounds;
                    }
                    else
                    {
                        _videoGrid.Bounds = ClientRectangle;
                    }
                }
            }
        }

        public VideoGridControl(IVideoGridControlFactory controlFactory, IVideoGridLayout initialLayout)
        {
            Verify.Argument.IsNotNull(controlFactory, nameof(controlFactory));
            Verify.Argument.IsNotNull(initialLayout, nameof(initialLayout));

            // With Opaque and AllPaintingInWmPaint on, an empty OnPaintBackground and no OnPaint
            // override, this control draws nothing itself and leaves its area to the two children.
            SetStyle(ControlStyles.ContainerControl | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, false);
            SetStyle(ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint, true);

            base.BackColor = Color.Gray;

            // Layout is suspended while children are added; ResumeLayout(false) resumes it without
            // running a layout pass.
            SuspendLayout();
            Size = DefaultControlSize;

            // Anchored on all sides, the grid grows with this control while the bottom-anchored
            // toolbar keeps its height at the bottom edge.
            _videoGrid = new VideoGrid(controlFactory, initialLayout)
            { 
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right 
            };
            _videoGrid.Bounds = new Rectangle(0, 0, DefaultControlSize.Width, DefaultControlSize.Height - VideoGridToolbar.DefaultControlSize.Height);
            _videoGrid.TabIndex = 1;
            _videoGrid.Parent = this;

            // SelectedLayout is set before SelectedLayoutChanged is hooked, so this does not push
            // the layout into the grid, which already has it.
            _toolbar = new VideoGridToolbar()
            {
                SelectedLayout = initialLayout,
                Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
            };
            _toolbar.Bounds = new Rectangle(0, DefaultControlSize.Height - VideoGridToolbar.DefaultControlSize.Height, DefaultControlSize.Width, VideoGridToolbar.DefaultControlSize.Height);
            _toolbar.TabIndex = 2;
            _toolbar.Parent = this;
            ResumeLayout(false);

            // Handlers are hooked only after both children exist and are placed.
            _videoGrid.VideoGridLayoutChanging += OnVideoGridLayoutChanging;
            _videoGrid.VideoGridLayoutChanged += OnVideoGridLayoutChanged;
            _videoGrid.SelectedSlotChanged += OnVideoGridSelectionChanged;
            _toolbar.SelectedLayoutChanged += OnToolbarSelectedLayoutChanged;
            _toolbar.ProcessingStartRequested += OnToolbarProcessingStartRequested;
            _toolbar.ProcessingStopRequested += OnToolbarProcessingStopRequested;
            _toolbar.RecordingStartRequested += OnToolbarRecordingStartRequested;
            _toolbar.RecordingStopRequested += OnToolbarRecordingStopRequested;
        }

        public VideoGridToolbar Toolbar => _toolbar;

        [DefaultValue(true)]
        public bool ShowProcessingControls
        {
            get => _toolbar.ShowProcessingControls;
            set => _toolbar.ShowProcessingControls = value;
        }

        [DefaultValue(true)]
        public bool ShowRecordingControls
        {
            get => _toolbar.ShowRecordingControls;
            set => _toolbar.ShowRecordingControls = value;
        }

        public bool IsProcessing
        {
            get => _toolbar.IsProcessing;
            set => _toolbar.IsProcessing = value;
        }

        public bool IsRecording
        {
            get => _toolbar.IsRecording;
            set => _toolbar.IsRecording = value;
        }

        /// <summary>
        /// Same checks as VideoGrid.SelectSlot: null clears the selection, and foreign, detached or
        /// large slots throw ArgumentException.
        /// </summary>
        public void SelectSlot(VideoGridSlot slot)
        {
            _videoGrid.SelectSlot(slot);
        }

        private void OnVideoGridLayoutChanging(object sender, VideoGridLayoutChangingEventArgs e)
        {
            OnVideoGridLayoutChanging(e);
        }

        private void OnVideoGridLayoutChanged(object sender, VideoGridLayoutChangedEventArgs e)
        {
            OnVideoGridLayoutChanged(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        private void OnToolbarSelectedLayoutChanged(object sender, EventArgs args)
        {
            // A null toolbar selection is ignored and the grid keeps its layout.
            if (_toolbar.SelectedLayout != null)
            {
                _videoGrid.VideoGridLayout = _toolbar.SelectedLayout;
            }
        }

        private void OnVideoGridSelectionChanged(object sender, EventArgs e)
        {
            OnSelectedSlotChanged(e);
        }

        private void OnToolbarProcessingStartRequested(object sender, EventArgs e)
        {
            OnProcessingStartRequested(e);
        }

        private void OnToolbarProcessingStopRequested(object sender, EventArgs e)
        {
            OnProcessingStopRequested(e);
        }

        private void OnToolbarRecordingStartRequested(object sender, EventArgs e)
        {
            OnRecordingStartRequested(e);
        }

        private void OnToolbarRecordingStopRequested(object sender, EventArgs e)
        {
            OnRecordingStopRequested(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unhooked before the grid is disposed, so the VideoGridLayoutChanged that the
                // grid raises while disposing does not reach this control's subscribers.
                _videoGrid.VideoGridLayoutChanging -= OnVideoGridLayoutChanging;
                _videoGrid.VideoGridLayoutChanged -= OnVideoGridLayoutChanged;
                _videoGrid.SelectedSlotChanged -= OnVideoGridSelectionChanged;
                _videoGrid.Dispose();

                _toolbar.SelectedLayoutChanged -= OnToolbarSelectedLayoutChanged;
                _toolbar.ProcessingStartRequested -= OnToolbarProcessingStartRequested;
                _toolbar.ProcessingStopRequested -= OnToolbarProcessingStopRequested;
                _toolbar.RecordingStartRequested -= OnToolbarRecordingStartRequested;
                _toolbar.RecordingStopRequested -= OnToolbarRecordingStopRequested;
                _toolbar.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
