/*
 * Implements a scroll bar widget made of a decrease button, a track bar and an increase button,
 * with the thumb placed as a child of the track bar. Value, Minimum and Maximum map linearly onto
 * the thumb's offset within the track. The thumb's length follows LargeChange relative to the
 * range. Holding a button or pressing the track starts a repeating timer that moves the value by
 * SmallChange or LargeChange. The repeat begins with a 400 ms delay and then runs every 25 ms
 * until release. Dragging the thumb maps its position back to a value without moving the thumb
 * again. Layout is recomputed whenever the size, range or LargeChange changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Widgets.Primitives;
using Dalledor.Widgets.Styles;
using Native;
using Orientation = System.Windows.Forms.Orientation;

namespace Dalledor.Widgets
{
    /// <summary>
    /// Value is stored as given; the timer-driven paths clamp it to the range through ClampValue,
    /// and thumb drags produce values already within the range.
    /// </summary>
    public class ScrollBarWidget : Widget
    {
        /// <summary>
        /// Thumb length in pixels below which the thumb is enlarged to this size; when the track
        /// itself is no longer than this, the thumb size becomes 0.
        /// </summary>
        private const int MinThumbSize = 17;
        private const int InitialTimerInterval = 400;
        private const int MainTimerInterval = 25;

        private readonly ScrollbarButtonWidget _decrease;
        private readonly ScrollbarButtonWidget _increase;
        private readonly TrackBarWidget _trackBar;
        private readonly ThumbWidget _thumb;

        private int _value;
        private int _minimum;
        private int _maximum;
        private IScrollBarStyle _style;
        private int _smallChange;
        private int _largeChange;
        private Timer _timer;

        /// <summary>
        /// Event keys for the widget's Events list; each event stores its handlers under its own
        /// static key object.
        /// </summary>
        private static readonly object ValueChangedEvent = new object();
        public event EventHandler ValueChanged
        {
            add { Events.AddHandler(ValueChangedEvent, value); }
            remove { Events.RemoveHandler(ValueChangedEvent, value); }
        }

        protected virtual void OnValueChanged(EventArgs e)
        {
            Events.Raise(this, ValueChangedEvent, e);
        }

        private static readonly object MinimumChangedEvent = new object();
        public event EventHandler MinimumChanged
        {
            add { Events.AddHandler(MinimumChangedEvent, value); }
            remove { Events.RemoveHandler(MinimumChangedEvent, value); }
        }

        protected virtual void OnMinimumChanged(EventArgs e)
        {
            Events.Raise(this, MinimumChangedEvent, e);
        }

        private static readonly object MaximumChangedEvent = new object();
        public event EventHandler MaximumChanged
        {
            add { Events.AddHandler(MaximumChangedEvent, value); }
            remove { Events.RemoveHandler(MaximumChangedEvent, value); }
        }

        protected virtual void OnMaximumChanged(EventArgs e)
        {
            Events.Raise(this, MaximumChangedEvent, e);
        }

        /// <summary>
        /// Defaults are a range of 0 to 100, SmallChange 1 and LargeChange 10; only the cross-axis
        /// size is set here, from system scroll bar metrics.
        /// </summary>
        public ScrollBarWidget(Orientation orientation) : base(WidgetFlags.DisableChildrenScrollOptimization)
        {
            this.Orientation = orientation;
            _maximum = 100;
            _smallChange = 1;
            _largeChange = 10;

            // create widgets                
            _trackBar = new TrackBarWidget(orientation);
            _decrease = new ScrollbarButtonWidget();
            _increase = new ScrollbarButtonWidget();
            _thumb = new ThumbWidget(orientation);

            // add widgets
            _trackBar.Children.Add(_thumb);
            this.Children.Add(_decrease);
            this.Children.Add(_trackBar);
            this.Children.Add(_increase);

            // adjust size
            switch (orientation)
            {
                case Orientation.Horizontal:
                    this.Height = SystemInformation.HorizontalScrollBarHeight;
                    break;
                case Orientation.Vertical:
                    this.Width = SystemInformation.VerticalScrollBarWidth;
                    break;
            }

            // wire events
            _thumb.Moved += OnThumbMoved;
            _decrease.IsPressedChanged += OnDecreaseIsPressedChanged;
            _increase.IsPressedChanged += OnIncreaseIsPressedChanged;
            _trackBar.MouseDown += OnTrackBarMouseDown;
            _trackBar.MouseUp += OnTrackBarMouseUp;

            // "small" by default
            this.Style = MSVSScrollBarStyle.Light;
        }

        public IScrollBarStyle Style
        {
            get { return _style; }
            set
            {
                // Renderers are reassigned only when a different style instance is set; null
                // clears all four parts.
                if (!ReferenceEquals(_style, value))
                {
                    _style = value;

                    if (_style != null)
                    {
                        _decrease.Renderer = _style.GetDecreaseButtonRenderer(Orientation);
                        _increase.Renderer = _style.GetIncreaseButtonRenderer(Orientation);
                        _trackBar.Renderer = _style.GetTrackBarRenderer(Orientation);
                        _thumb.Renderer = _style.GetThumbRenderer(Orientation);
                    }
                    else
                    {
                        _decrease.Renderer = null;
                        _increase.Renderer = null;
                        _trackBar.Renderer = null;
                        _thumb.Renderer = null;
                    }
                }
            }
        }

        public Orientation Orientation { get; }

        public int Value
        {
            get { return _value; }
            set { UpdateValue(value, true); }
        }

        public int Minimum
        {
            get { return _minimum; }
            set
            {
                if (_minimum != value)
                {
                    _minimum = value;
                    ArrangeChildren();

                    OnMinimumChanged(EventArgs.Empty);
                }
            }
        }

        public int Maximum
        {
            get { return _maximum; }
            set
            {
                if (_maximum != value)
                {
                    _maximum = value;
                    ArrangeChildren();

                    OnMaximumChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Must be positive; it only sets the step used by the arrow buttons, so no relayout is
        /// needed.
        /// </summary>
        public int SmallChange
        {
            get { return _smallChange; }
            set
            {
                Verify.Argument.IsPositive(value, "value");

                if (_smallChange != value)
                {
                    _smallChange = value;
                }
            }
        }

        /// <summary>
        /// Must be positive; it affects the thumb length, so children are rearranged.
        /// </summary>
        public int LargeChange
        {
            get { return _largeChange; }
            set
            {
                Verify.Argument.IsPositive(value, "value");

                if (_largeChange != value)
                {
                    _largeChange = value;

                    ArrangeChildren();
                }
            }
        }

        /// <summary>
        /// Programmatic changes move the thumb; drag updates pass false so the thumb under the
        /// mouse is not repositioned. ValueChanged is raised only when the value actually differs.
        /// </summary>
        private void UpdateValue(int value, bool updateThumbLocation)
        {
            if (_value != value)
            {
                _value = value;

                if (updateThumbLocation)
                {
                    switch (Orientation)
                    {
                        case Orientation.Horizontal:
                            {
                                // The free travel is the track length minus the thumb length, and
                                // the offset is relative to the track because the thumb is its
                                // child.
                                var s = _trackBar.Width - _thumb.Width;
                                var offset = CalcThumbOffset(s);
                                _thumb.Left = offset;
                                break;
                            }
                        case Orientation.Vertical:
                            {
                                var s = _trackBar.Height - _thumb.Height;
                                var offset = CalcThumbOffset(s);
                                _thumb.Top = offset;
                                break;
                            }
                    }
                }

                OnValueChanged(EventArgs.Empty);
            }
        }

        private int ClampValue(int value)
        {
            if (value >= Maximum)
            {
                return Maximum;
            }
            return value <= Minimum ? Minimum : value;
        }

        /// <summary>
        /// Unhooks and disposes the current repeat timer, if there is one, so at most one timer
        /// runs at a time.
        /// </summary>
        private void KillTimer()
        {
            if (_timer != null)
            {
                _timer.Tick -= OnTimerTick;
                _timer.Enabled = false;
                _timer.Dispose();
                _timer = null;
            }
        }

        /// <summary>
        /// Applies one step at once (unless told not to), then repeats it from the timer; the delta
        /// is carried in the timer's Tag.
        /// </summary>
        private void StartTimer(int delta, bool tickImmediately = true)
        {
            KillTimer();
            if (tickImmediately)
            {
                Value = ClampValue(Value + delta);
            }
            _timer = new Timer { Tag = delta };
            _timer.Tick += OnTimerTick;
            _timer.Interval = InitialTimerInterval;
            _timer.Enabled = true;
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            var timer = ((Timer)sender);
            var delta = (int)timer.Tag;
            // after initial timeout we switch to the lower timer interval so that the change is faster
            timer.Interval = MainTimerInterval;
            Value = ClampValue(Value + delta);
        }

        #region Overrides

        protected override void OnSizeChanged(EventArgs e)
        {
            // Rearranges before the base class raises SizeChanged, so handlers see the new layout.
            ArrangeChildren();
            base.OnSizeChanged(e);
        }

        protected override void OnIsEnabledChanged(EventArgs e)
        {
            // have to override to implement custom inheritance
            if (HasChildren)
            {
                // Copies the enabled state to every child so that the buttons, track and thumb
                // enable and disable with the bar.
                foreach (var childWidget in Children)
                {
                    childWidget.IsEnabled = IsEnabled;
                }
            }

            base.OnIsEnabledChanged(e);
        }

        #endregion

        /// <summary>
        /// Arrows take the system arrow size at each end, the track fills the space between, and
        /// the thumb sits in the track at the offset for the current value.
        /// </summary>
        private void ArrangeChildren()
        {
            var t = CalcThumbSize();

            switch (Orientation)
            {
                case Orientation.Horizontal:
                    {
                        var arrowSize = SystemInformation.HorizontalScrollBarArrowWidth;
                        // Same value as the track length minus the thumb length, the thumb's free
                        // travel.
                        var s = this.Width - arrowSize * 2 - t;
                        var offset = CalcThumbOffset(s);

                        _decrease.Bounds = new Rectangle(0, 0, arrowSize, this.Height);
                        _trackBar.Bounds = new Rectangle(arrowSize, 0, this.Width - arrowSize * 2, this.Height);
                        _increase.Bounds = new Rectangle(this.Width - arrowSize, 0, arrowSize, this.Height);
                        _thumb.Bounds = new Rectangle(offset, 0, t, this.Height);
                    }
                    break;

                case Orientation.Vertical:
                    {
                        var arrowSize = SystemInformation.VerticalScrollBarArrowHeight;
                        var s = this.Height - arrowSize * 2 - t;
                        var offset = CalcThumbOffset(s);

                        _decrease.Bounds = new Rectangle(0, 0, this.Width, arrowSize);
                        _trackBar.Bounds = new Rectangle(0, arrowSize, this.Width, this.Height - arrowSize * 2);
                        _increase.Bounds = new Rectangle(0, this.Height - arrowSize, this.Width, arrowSize);
                        _thumb.Bounds = new Rectangle(0, offset, this.Width, t);
                    }
                    break;
            }
        }

        /// <summary>
        /// Maps Value linearly into 0..s using integer division; an empty or inverted range gives
        /// 0. Example: value 50 in 0..100 with s 149 gives 50*149/100 = 74.
        /// </summary>
        private int CalcThumbOffset(int s)
        {
            if (Maximum <= Minimum)
            {
                return 0;
            }
            return (Value - Minimum) * s / (Maximum - Minimum);
        }

        /// <summary>
        /// Thumb length is the track length scaled by LargeChange over the range plus LargeChange
        /// minus 1. Example: track 166, range 0..100, LargeChange 10 gives MulDiv(166,10,109),
        /// which is 15, raised to 17. A track no longer than 17 yields 0; an empty range gives the
        /// whole track.
        /// </summary>
        private int CalcThumbSize()
        {
            int maxPixels;
            switch (Orientation)
            {
                case Orientation.Horizontal:
                    maxPixels = (Width - (2 * SystemInformation.HorizontalScrollBarArrowWidth));
                    break;
                case Orientation.Vertical:
                    maxPixels = (Height - (2 * SystemInformation.VerticalScrollBarArrowHeight));
                    break;
                default:
                    maxPixels = 0;
                    break;
            }
            if (maxPixels <= MinThumbSize)
            {
                return 0;
            }

            int thumbSize;
            if (Maximum <= Minimum)
            {
                thumbSize = maxPixels;
            }
            else
            {
                // rounding up
                thumbSize = Kernel32.MulDiv(maxPixels, LargeChange, Maximum - Minimum + LargeChange - 1);
                if (thumbSize < MinThumbSize)
                {
                    thumbSize = MinThumbSize;
                }
            }

            return thumbSize;
        }

        /// <summary>
        /// Inverse of CalcThumbOffset: positions at or before the track start give Minimum, at or
        /// past the free travel give Maximum, otherwise linear with truncation. Example: pos 74 of
        /// 149 in 0..100 gives 49, so a round trip can lose one unit.
        /// </summary>
        private void OnThumbMoved(object sender, EventArgs e)
        {
            const int thumbPos = 0;

            int length, pos;
            switch (Orientation)
            {
                case Orientation.Horizontal:
                    length = _trackBar.Width - _thumb.Width;
                    pos = _thumb.Left;
                    break;

                case Orientation.Vertical:
                    length = _trackBar.Height - _thumb.Height;
                    pos = _thumb.Top;
                    break;

                default: return;
            }

            var x = pos - thumbPos;
            if (x <= 0)
            {
                UpdateValue(Minimum, false);
            }
            else if (x >= length)
            {
                UpdateValue(Maximum, false);
            }
            else
            {
                UpdateValue(Minimum + (Maximum - Minimum) * x / length, false);
            }
        }

        /// <summary>
        /// Pressing starts a repeat of -SmallChange, and releasing stops it.
        /// </summary>
        private void OnDecreaseIsPressedChanged(object sender, EventArgs e)
        {
            if (((ScrollbarButtonWidget)sender).IsPressed)
            {
                StartTimer(-SmallChange);
            }
            else
            {
                KillTimer();
            }
        }

        private void OnIncreaseIsPressedChanged(object sender, EventArgs e)
        {
            if (((ScrollbarButtonWidget)sender).IsPressed)
            {
                StartTimer(SmallChange);
            }
            else
            {
                KillTimer();
            }
        }

        /// <summary>
        /// Only a left-only button press pages; a click before the thumb pages down, after it pages
        /// up, and a click on the thumb starts nothing. Paging repeats until mouse up.
        /// </summary>
        private void OnTrackBarMouseDown(object sender, WidgetMouseEventArgs e)
        {
            if (e.Buttons == MouseButtons.Left)
            {
                switch (Orientation)
                {
                    case Orientation.Horizontal:
                        if (e.X < _thumb.Left)
                        {
                            StartTimer(-LargeChange);
                        }
                        else if (e.X >= _thumb.Left + _thumb.Width)
                        {
                            StartTimer(LargeChange);
                        }
                        break;

                    case Orientation.Vertical:
                        if (e.Y < _thumb.Top)
                        {
                            StartTimer(-LargeChange);
                        }
                        else if (e.Y >= _thumb.Top + _thumb.Height)
                        {
                            StartTimer(LargeChange);
                        }
                        break;
                }
            }
        }

        private void OnTrackBarMouseUp(object sender, WidgetMouseEventArgs e)
        {
            KillTimer();
        }

        /// <summary>
        /// Plain widget for the arrow buttons; pressed state arrives through IsPressedChanged from
        /// the base class and is handled by the scroll bar.
        /// </summary>
        private class ScrollbarButtonWidget : Widget
        {
            public ScrollbarButtonWidget() : base(WidgetFlags.None)
            {
            }
        }
    }
}
