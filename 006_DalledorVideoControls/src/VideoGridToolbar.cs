/*
 * Owner-drawn WinForms toolbar for a video grid, built from widgets hosted through a
 * ControlWidgetAdapter. A root widget places three button groups side by side: one for choosing
 * the grid layout, one for starting or stopping processing, and one for starting or stopping
 * recording. Processing and recording clicks only raise request events; those buttons change their
 * check state only when the host sets IsProcessing or IsRecording. Layout buttons are cached per
 * layout, with bitmaps drawn by VideoGridLayoutRenderer, and the bitmaps are released in Dispose.
 * The control observes the current locale and repaints when it changes.
 */
using Dalledor.Layout;
using Dalledor.Localization;
using Dalledor.Widgets;
using Dalledor.Framework;
using Dalledor.GdiPlus;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Video.Controls
{
    [DesignerCategory("")]
    public class VideoGridToolbar : Control, ICurrentLocaleObserver
    {
        /// <summary>
        /// Root container widget. It fills its area with BackColor and re-lays out its child groups
        /// whenever a child is added, removed, resized or shown or hidden, and whenever its own
        /// size or DPI changes.
        /// </summary>
        private class VideoGridToolbarWidget : Widget
        {
            private static readonly int HorizontalGroupSpacing = 5;
            private static readonly int VerticalGroupSpacing = 5;

            private Color _backColor;

            public VideoGridToolbarWidget() : base(WidgetFlags.Container)
            {
                _backColor = Color.FromArgb(37, 37, 38);
            }

            public Color BackColor
            {
                get => _backColor;
                set
                {
                    if (_backColor != value)
                    {
                        _backColor = value;
                        Invalidate();
                    }
                }
            }

            /// <summary>
            /// Layout runs before the handlers are attached. Attaching them lets later size or
            /// visibility changes of a group trigger a new layout, and removal detaches them so a
            /// removed group no longer drives this widget.
            /// </summary>
            protected override void OnWidgetAdded(WidgetEventArgs e)
            {
                ArrangeChildren();
                e.Widget.IsVisibleChanged += OnButtonGroupVisibilityChanged;
                e.Widget.SizeChanged += OnButtonGroupSizeChanged;
                base.OnWidgetAdded(e);
            }

            protected override void OnWidgetRemoved(WidgetEventArgs e)
            {
                ArrangeChildren();
                e.Widget.IsVisibleChanged -= OnButtonGroupVisibilityChanged;
                e.Widget.SizeChanged -= OnButtonGroupSizeChanged;
                base.OnWidgetRemoved(e);
            }

            private void OnButtonGroupVisibilityChanged(object? sender, EventArgs e)
            {
                ArrangeChildren();
            }

            private void OnButtonGroupSizeChanged(object? sender, EventArgs e)
            {
                ArrangeChildren();
            }

            protected override void OnSizeChanged(EventArgs e)
            {
                ArrangeChildren();
                base.OnSizeChanged(e);
            }

            protected internal override void OnDeviceDpiChanged(DeviceDpiChangedEventArgs e)
            {
                ArrangeChildren();
                base.OnDeviceDpiChanged(e);
            }

            /// <summary>
            /// Places visible children left to right, each preceded by one horizontal gap and
            /// stretched to the widget height minus two vertical gaps; hidden children take no
            /// space. Spacing scales from 96 DPI, so 5 becomes 7 at 144 DPI. At 96 DPI, groups 100
            /// and 60 wide in a widget with Height 69 land at x 5 and 110, each 59 high.
            /// </summary>
            private void ArrangeChildren()
            {
                if (!HasChildren)
                {
                    return;
                }

                int horizontalGroupSpacing = (HorizontalGroupSpacing * DeviceDpi / 96);
                int verticalGroupSpacing = (VerticalGroupSpacing * DeviceDpi / 96);

                int x = horizontalGroupSpacing;
                foreach (Widget widget in Children)
                {
                    if (widget.IsVisible)
                    {
                        widget.Bounds = new Rectangle(x, horizontalGroupSpacing, widget.Width, Height - verticalGroupSpacing * 2);
                        x += widget.Width + horizontalGroupSpacing;
                    }
                }
            }

            /// <summary>
            /// With a GDI+ context only the clip area is filled with BackColor and base rendering
            /// is skipped; any other context falls back to the base implementation.
            /// </summary>
            protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
            {
                if (context is GdiPlusRenderContext gdiPlusContext)
                {
                    gdiPlusContext.Graphics.GdiFill(BackColor, clipRectangle);
                    return;
                }
                base.OnRender(context, location, clipRectangle);
            }
        }

        private readonly ControlWidgetAdapter _widgetAdapter;
        private readonly VideoGridToolbarWidget _rootWidget;

        private readonly VideoToolbarButtonsGroupWidget _layoutsGroup;
        private readonly VideoToolbarButtonsGroupWidget _processingGroup;
        private readonly VideoToolbarButtonsGroupWidget _recordingGroup;
        /// <summary>
        /// Cache of layout buttons keyed by layout. Entries survive changes to VisibleLayouts, so
        /// buttons and their bitmaps are reused, and Dispose frees the bitmaps.
        /// </summary>
        private readonly Dictionary<IVideoGridLayout, VideoToolbarButtonWidget> _layoutSelectButtons;

        private IVideoGridLayout _selectedLayout;
        /// <summary>
        /// Backing field for IsProcessing.
        /// </summary>
        private bool _isPlaying;
        private bool _isRecording;

        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Dalledor.Video.Controls.VideoGridToolbar");

        /// <summary>
        /// Also returned as DefaultSize.
        /// </summary>
        public static Size DefaultControlSize { get; } = new Size(749, 69);

        private readonly VideoToolbarButtonWidget _btnStartProcessing;
        private readonly VideoToolbarButtonWidget _btnStopProcessing;

        private readonly VideoToolbarButtonWidget _btnStartRecord;
        private readonly VideoToolbarButtonWidget _btnStopRecord;

        public VideoGridToolbar()
        {
            // This raises OnBackColorChanged before _rootWidget exists, which is why that override
            // checks for null.
            BackColor = Color.FromArgb(37, 37, 38);

            Size = DefaultControlSize;

            SetStyle(ControlStyles.ContainerControl, false);
            SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            // The cache and the initial selection must exist before VisibleLayouts is assigned
            // below, because that setter fills the cache and compares each layout with
            // SelectedLayout.
            _layoutSelectButtons = new Dictionary<IVideoGridLayout, VideoToolbarButtonWidget>();
            _selectedLayout = KnownVideoGridLayouts.Default;

            _widgetAdapter = new ControlWidgetAdapter(this, false)
            {
                RootWidget = _rootWidget = new VideoGridToolbarWidget
                {
                    Layout = new WidgetLayout { Dock = DockStyle.Fill },
                    BackColor = BackColor
                }
            };

            _layoutsGroup = new VideoToolbarButtonsGroupWidget(new LocalizedString(LocalizationScope + "Layout", null));
            // If the default layout is not in the list, the setter switches to the first entry; an
            // empty list hides the group and clears the selection. Any SelectedLayoutChanged
            // raised here has no subscribers yet.
            VisibleLayouts = KnownVideoGridLayouts.List;

            _processingGroup = new VideoToolbarButtonsGroupWidget(new LocalizedString(LocalizationScope + "Processing", null));

            // IsProcessing is still false here, so Start begins unchecked and Stop checked; the
            // two buttons act as a mirrored pair.
            _btnStartProcessing = new VideoToolbarButtonWidget() 
            {
                IsChecked = IsProcessing, Image = Resources.Play, 
                Parent = _processingGroup
            };

            _btnStopProcessing = new VideoToolbarButtonWidget() 
            {
                IsChecked = !IsProcessing, Image = Resources.Stop,
                Parent = _processingGroup
            };

            // Clicks only raise request events; the check states follow once the host sets
            // IsProcessing.
            _btnStartProcessing.Click += (_, e) => OnProcessingStartRequested(e);
            _btnStopProcessing.Click += (_, e) => OnProcessingStopRequested(e);

            _recordingGroup = new VideoToolbarButtonsGroupWidget(new LocalizedString(LocalizationScope + "Recording", null));

            _btnStartRecord = new VideoToolbarButtonWidget()
            {
                IsChecked = IsRecording, Image = Resources.StartRecord,
                Parent = _recordingGroup
            };

            _btnStopRecord = new VideoToolbarButtonWidget()
            {
                IsChecked = !IsRecording, Image = Resources.StopRecord,
                Parent = _recordingGroup
            };

            // As with processing, the recording check states change only through IsRecording.
            _btnStartRecord.Click += (_, e) => OnRecordingStartRequested(e);
            _btnStopRecord.Click += (_, e) => OnRecordingStopRequested(e);

            // Each Add triggers ArrangeChildren, and the order of these calls is the left-to-right
            // order on screen.
            _rootWidget.Children.Add(_layoutsGroup);
            _rootWidget.Children.Add(_processingGroup);
            _rootWidget.Children.Add(_recordingGroup);

            // Registers this control as a locale observer; Dispose later raises the interface's
            // Stopped event through StopTrackingCurrentLocale.
            Locale.ObserveCurrentChanged(this);
        }

        #region Events

        /// <summary>
        /// Events are stored in the inherited EventHandlerList and keyed by static objects, so a
        /// control with no subscribers holds no delegates.
        /// </summary>
        private static readonly object SelectedLayoutChangedEvent = new object();

        public event EventHandler? SelectedLayoutChanged
        {
            add => Events.AddHandler(SelectedLayoutChangedEvent, value);
            remove => Events.RemoveHandler(SelectedLayoutChangedEvent, value);
        }

        protected virtual void OnSelectedLayoutChanged(EventArgs e) =>
            (Events[SelectedLayoutChangedEvent] as EventHandler)?.Invoke(this, e);

        private static readonly object ProcessingStartRequestedEvent = new object();

        public event EventHandler? ProcessingStartRequested
        {
            add => Events.AddHandler(ProcessingStartRequestedEvent, value);
            remove => Events.RemoveHandler(ProcessingStartRequestedEvent, value);
        }

        protected virtual void OnProcessingStartRequested(EventArgs e) =>
            (Events[ProcessingStartRequestedEvent] as EventHandler)?.Invoke(this, e);

        private static readonly object ProcessingStopRequestedEvent = new object();

        public event EventHandler? ProcessingStopRequested
        {
            add => Events.AddHandler(ProcessingStopRequestedEvent, value);
            remove => Events.RemoveHandler(ProcessingStopRequestedEvent, value);
        }

        protected virtual void OnProcessingStopRequested(EventArgs e) =>
            (Events[ProcessingStopRequestedEvent] as EventHandler)?.Invoke(this, e);

        private static readonly object RecordingStartRequestedEvent = new object();

        public event EventHandler? RecordingStartRequested
        {
            add => Events.AddHandler(RecordingStartRequestedEvent, value);
            remove => Events.RemoveHandler(RecordingStartRequestedEvent, value);
        }

        protected virtual void OnRecordingStartRequested(EventArgs e) =>
            (Events[RecordingStartRequestedEvent] as EventHandler)?.Invoke(this, e);

        private static readonly object RecordingStopRequestedEvent = new object();

        public event EventHandler? RecordingStopRequested
        {
            add => Events.AddHandler(RecordingStopRequestedEvent, value);
            remove => Events.RemoveHandler(RecordingStopRequestedEvent, value);
        }

        protected virtual void OnRecordingStopRequested(EventArgs e) =>
            (Events[RecordingStopRequestedEvent] as EventHandler)?.Invoke(this, e);

        #endregion

        #region Properties

        private IReadOnlyList<IVideoGridLayout> _visibleLayouts;

        protected override Size DefaultSize => DefaultControlSize;

        /// <summary>
        /// Assigning a different list instance rebuilds the layout group. Reassigning the same
        /// instance does nothing, even if its contents changed.
        /// </summary>
        public IReadOnlyList<IVideoGridLayout> VisibleLayouts
        {
            get => _visibleLayouts;
            set
            {
                if (!ReferenceEquals(_visibleLayouts, value))
                {
                    _visibleLayouts = value;
                    // Clearing removes buttons from the group only; they stay in
                    // _layoutSelectButtons and are reused by AddLayoutSelectButton.
                    _layoutsGroup.Children.Clear();

                    if (value != null && value.Count > 0)
                    {
                        bool found = false;
                        foreach (IVideoGridLayout layout in value)
                        {
                            if (ReferenceEquals(layout, SelectedLayout))
                            {
                                found = true;
                            }
                            AddLayoutSelectButton(layout);
                        }

                        // The current selection is kept if it is in the new list; otherwise the
                        // first entry is selected, which raises SelectedLayoutChanged.
                        if (!found)
                        {
                            SelectedLayout = value[0];
                        }

                        _layoutsGroup.IsVisible = true;
                    }
                    else
                    {
                        // With no layouts the group is hidden and the selection becomes null. This
                        // overrides ShowLayoutSelector, which controls the same visibility flag.
                        _layoutsGroup.IsVisible = false;
                        SelectedLayout = null;
                    }
                }
            }
        }

        /// <summary>
        /// Changes are detected by reference. Every cached button, shown or not, is updated so that
        /// only a button whose key is the same reference as the new value is checked; a null value
        /// or a layout without a button leaves none checked.
        /// </summary>
        public IVideoGridLayout SelectedLayout
        {
            get => _selectedLayout;
            set
            {
                if (!ReferenceEquals(_selectedLayout, value))
                {
                    _selectedLayout = value;

                    foreach (KeyValuePair<IVideoGridLayout, VideoToolbarButtonWidget> kv in _layoutSelectButtons)
                    {
                        kv.Value.IsChecked = ReferenceEquals(kv.Key, value);
                    }

                    OnSelectedLayoutChanged(EventArgs.Empty);
                }
            }
        }

        [DefaultValue(false)]
        public bool IsProcessing
        {
            get => _isPlaying;
            set
            {
                if (_isPlaying != value)
                {
                    _isPlaying = value;
                    _btnStartProcessing.IsChecked = value;
                    _btnStopProcessing.IsChecked = !value;
                }
            }
        }

        [DefaultValue(false)]
        public bool IsRecording
        {
            get => _isRecording;
            set
            {
                if (_isRecording != value)
                {
                    _isRecording = value;
                    _btnStartRecord.IsChecked = value;
                    _btnStopRecord.IsChecked = !value;
                }
            }
        }

        /// <summary>
        /// Each of these flags shows or hides its group, and the root widget re-lays out the
        /// remaining groups when one changes.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowLayoutSelector
        {
            get => _layoutsGroup.IsVisible; set => _layoutsGroup.IsVisible = value;
        }

        [DefaultValue(true)]
        public bool ShowProcessingControls
        {
            get => _processingGroup.IsVisible; set => _processingGroup.IsVisible = value;
        }
        
        [DefaultValue(true)]
        public bool ShowRecordingControls
        {
            get => _recordingGroup.IsVisible; set => _recordingGroup.IsVisible = value;
        }

        /// <summary>
        /// Forwarded to the processing group widget, which draws the overlay.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowProcessingControlsProgressOverlay
        {
            get => _processingGroup.ShowProgressOverlay; set => _processingGroup.ShowProgressOverlay = value;
        }

        [DefaultValue(false)]
        public Color ProcessingControlsProgressOverlayColor
        {
            get => _processingGroup.ProgressOverlayColor; set => _processingGroup.ProgressOverlayColor = value;
        }

        #endregion

        /// <summary>
        /// Creates the button on first request and caches it; later calls reuse it. The new button
        /// gets a 32x32 thumbnail rescaled from default to current DPI and a click handler that
        /// selects the captured layout. The check state is refreshed on every call, and the button
        /// is added to the group only when it has no parent, so it is not added twice.
        /// </summary>
        private VideoToolbarButtonWidget AddLayoutSelectButton(IVideoGridLayout layout)
        {
            if (!_layoutSelectButtons.TryGetValue(layout, out VideoToolbarButtonWidget button))
            {
                button = new VideoToolbarButtonWidget()
                {
                    Image = VideoGridLayoutRenderer.RenderToBitmap(layout, DpiConverter.DefaultToCurrent.Rescale(new Size(32, 32)))
                };

                button.Click += (s, e) => SelectedLayout = layout;

                _layoutSelectButtons.Add(layout, button);
            }
            button.IsChecked = ReferenceEquals(layout, SelectedLayout);
            if (button.Parent == null)
            {
                _layoutsGroup.Children.Add(button);
            }

            return button;
        }

        /// <summary>
        /// Runs once from the constructor's BackColor assignment before _rootWidget is created,
        /// hence the null check. After that it keeps the widget's fill colour in sync with the
        /// control.
        /// </summary>
        protected override void OnBackColorChanged(EventArgs e)
        {
            if (_rootWidget != null)
            {
                _rootWidget.BackColor = BackColor;
            }
            base.OnBackColorChanged(e);
        }

        /// <summary>
        /// Left empty because the Opaque style is set and the root widget fills the background
        /// itself, so a base erase would only paint over it.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        /// <summary>
        /// Locale tracking is stopped first, then the widget adapter is disposed. The cached layout
        /// bitmaps, created here through RenderToBitmap, are disposed last and cleared. Images on
        /// the processing and recording buttons come from Resources and are not disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                StopTrackingCurrentLocale();
                _widgetAdapter.Dispose();
                foreach (VideoToolbarButtonWidget button in _layoutSelectButtons.Values)
                {
                    if (button.Image != null)
                    {
                        button.Image.Dispose();
                        button.Image = null;
                    }
                }
            }
            base.Dispose(disposing);
        }

        private static readonly object ICurrentLocaleObserverStoppedEvent = new object();

        event EventHandler ICurrentLocaleObserver.Stopped
        {
            add => Events.AddHandler(ICurrentLocaleObserverStoppedEvent, value);
            remove => Events.RemoveHandler(ICurrentLocaleObserverStoppedEvent, value);
        }

        /// <summary>
        /// Raises the ICurrentLocaleObserver Stopped event to the handlers attached through the
        /// interface.
        /// </summary>
        private void StopTrackingCurrentLocale()
        {
            (Events[ICurrentLocaleObserverStoppedEvent] as EventHandler)?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Repaints the whole control when the current locale changes, so text drawn in the next
        /// paint uses the new locale.
        /// </summary>
        void ICurrentLocaleObserver.NotifyChanged()
        {
            Invalidate();
        }
    }
}
