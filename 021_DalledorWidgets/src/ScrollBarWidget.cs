/*
 * A scroll bar made of decrease and increase buttons around a track that holds a draggable thumb.
 * ArrangeChildren lays these out along the orientation, sizing the thumb in proportion to
 * LargeChange over the range and placing it by Value. Dragging the thumb sets Value from its pixel
 * position without moving it. Holding a button or clicking the track beside the thumb steps Value
 * by SmallChange or LargeChange through one repeat timer. The timer steps once at once, again
 * after 400 ms, then every 25 ms.
 */
using System;
using System.Windows.Forms;

using Dalledor.Widgets.Primitives;
using Dalledor.Widgets.Styles;

namespace Dalledor.Widgets
{
	public class ScrollBarWidget : Widget
	{
		/// <summary>
		/// Minimum thumb length at 96 DPI, scaled by DeviceDpi / 96; for example, it becomes 25 at
		/// 144 DPI.
		/// </summary>
		private const int MinThumbSize = 17;

		private const int InitialTimerInterval = 400;

		private const int MainTimerInterval = 25;

		private readonly ScrollbarButtonWidget _decrease;

		private readonly ScrollbarButtonWidget _increase;

		private readonly TrackWidget _trackBar;

		private readonly ThumbWidget _thumb;

		private int _value;

		private int _minimum;

		private int _maximum;

		private IScrollBarStyle _style;

		private int _smallChange;

		private int _largeChange;

		/// <summary>
		/// The single repeat timer, null while nothing is held. StartTimer always kills the
		/// previous one first.
		/// </summary>
		private Timer _timer;

		public ScrollBarWidget(Orientation orientation)
			: base(WidgetFlags.DisableChildrenScrollOptimization)
		{
			Orientation = orientation;
			_maximum = 100;
			_smallChange = 1;
			_largeChange = 10;

			_trackBar = new TrackWidget(orientation);
			_decrease = new ScrollbarButtonWidget();
			_increase = new ScrollbarButtonWidget();
			_thumb = new ThumbWidget(orientation);

			// The thumb is a child of the track, so its Left and Top are relative to the track
			// rather than to the scroll bar.
			_trackBar.Children.Add(_thumb);
			Children.Add(_decrease);
			Children.Add(_trackBar);
			Children.Add(_increase);

			// Only the cross-axis size comes from system metrics for the current DPI. The length
			// along the orientation is left to the caller.
			switch (orientation)
			{
				case Orientation.Horizontal:
					Height = DpiSystemInformation.GetHorizontalScrollBarHeightForDpi(DeviceDpi);
					break;

				case Orientation.Vertical:
					Width = DpiSystemInformation.GetVerticalScrollBarWidthForDpi(DeviceDpi);
					break;
			}

			_thumb.Moved += OnThumbMoved;

			_decrease.IsPressedChanged += OnDecreaseIsPressedChanged;
			_increase.IsPressedChanged += OnIncreaseIsPressedChanged;

			_trackBar.MouseDown += OnTrackBarMouseDown;
			_trackBar.MouseUp += OnTrackBarMouseUp;

			// Assigned last because the setter hands renderers to children that must already
			// exist.
			Style = MSVSScrollBarStyle.Light;
		}

		public IScrollBarStyle Style
		{
			get { return _style; }

			set
			{
				if (!ReferenceEquals(_style, value))
				{
					_style = value;
					// A null style clears all four renderers.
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

			// No range check: the value is stored as given. The repeat paths clamp with ClampValue
			// before assigning.
			set { UpdateValue(value, updateThumbLocation: true); }
		}

		public int Minimum
		{
			get { return _minimum; }

			set
			{
				// Changing the range does not clamp Value. It only re-lays out, since thumb size
				// and offset depend on the range.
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

		public int SmallChange
		{
			get { return _smallChange; }

			set
			{
				// SmallChange is not used in the thumb size, so no re-layout is needed.
				Verify.Argument.IsPositive(value, nameof(value));
				if (_smallChange != value)
				{
					_smallChange = value;
				}
			}
		}

		public int LargeChange
		{
			get { return _largeChange; }

			set
			{
				Verify.Argument.IsPositive(value, nameof(value));
				if (_largeChange != value)
				{
					// The thumb size depends on LargeChange, so the children are re-arranged.
					_largeChange = value;
					ArrangeChildren();
				}
			}
		}

		public event EventHandler ValueChanged
		{
			add { Events.AddHandler(ValueChangedEvent, value); }

			remove { Events.RemoveHandler(ValueChangedEvent, value); }
		}

		protected virtual void OnValueChanged(EventArgs e)
		{
			Events.Raise(this, ValueChangedEvent, e);
		}

		public event EventHandler MinimumChanged
		{
			add { Events.AddHandler(MinimumChangedEvent, value); }

			remove { Events.RemoveHandler(MinimumChangedEvent, value); }
		}

		protected virtual void OnMinimumChanged(EventArgs e)
		{
			Events.Raise(this, MinimumChangedEvent, e);
		}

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
		/// updateThumbLocation is false for drags, where the thumb is already where the user put
		/// it. Events fire only on a real change.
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
							// The thumb can travel the track length minus its own size.
							int thumbBasis = _trackBar.Width - _thumb.Width;
							int thumbOffset = CalcThumbOffset(thumbBasis);
							_thumb.Left = thumbOffset;
							break;
						}

						case Orientation.Vertical:
						{
							int thumbBasis = _trackBar.Height - _thumb.Height;
							int thumbOffset = CalcThumbOffset(thumbBasis);
							_thumb.Top = thumbOffset;
							break;
						}
					}
				}

				OnValueChanged(EventArgs.Empty);
			}
		}

		private int ClampValue(int value)
		{
			// Maximum is tested first, so when Minimum exceeds Maximum every value at or past
			// Maximum returns Maximum; for example, 7 with range 10..5 gives 5.
			if (value >= Maximum)
			{
				return Maximum;
			}

			if (value <= Minimum)
			{
				return Minimum;
			}

			return value;
		}

		private void KillTimer()
		{
			// Unhooks, stops and disposes the timer. It does nothing when no timer exists.
			if (_timer != null)
			{
				_timer.Tick -= OnTimerTick;
				_timer.Enabled = false;
				_timer.Dispose();
				_timer = null;
			}
		}

		private void StartTimer(int delta, bool tickImmediately = true)
		{
			KillTimer();
			// One step is applied at once. Example: at Value 98, Maximum 100 and SmallChange 1,
			// the value is 99 now and 100 after 400 ms, and later ticks leave it at 100 without
			// raising events.
			if (tickImmediately)
			{
				Value = ClampValue(Value + delta);
			}

			// The signed step travels in Tag so one tick handler serves both directions.
			_timer = new Timer
					 {
						 Tag = delta
					 };
			_timer.Tick += OnTimerTick;
			_timer.Interval = InitialTimerInterval;
			_timer.Enabled = true;
		}

		private void OnTimerTick(Object sender, EventArgs e)
		{
			var timer = (Timer)sender;
			var delta = (int)timer.Tag;
			// Switches from the initial delay to the fast repeat rate after the first tick.
			timer.Interval = MainTimerInterval;
			Value = ClampValue(Value + delta);
		}

		protected internal override void OnDeviceDpiChanged(DeviceDpiChangedEventArgs e)
		{
			// Arrow sizes and the minimum thumb size depend on DPI.
			ArrangeChildren();
			base.OnDeviceDpiChanged(e);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			ArrangeChildren();
			base.OnSizeChanged(e);
		}

		protected override void OnIsEnabledChanged(EventArgs e)
		{
			// Children mirror the scroll bar's enabled state.
			if (HasChildren)
			{
				foreach (Widget child in Children)
				{
					child.IsEnabled = IsEnabled;
				}
			}

			base.OnIsEnabledChanged(e);
		}

		private void ArrangeChildren()
		{
			int thumbSize = CalcThumbSize();
			switch (Orientation)
			{
				case Orientation.Horizontal:
					int arrowWidth = DpiSystemInformation.GetHorizontalScrollBarArrowWidthForDpi(DeviceDpi);
					// Example: at Width 200 with 17-pixel arrows, the track is 166. For range
					// 0..90 with LargeChange 10, the thumb is 17, and Value 45 gives offset 45 *
					// 149 / 90 = 74.
					int thumbBasis = Width - (arrowWidth * 2) - thumbSize;
					int thumbOffset = CalcThumbOffset(thumbBasis);

					_decrease.Bounds = new System.Drawing.Rectangle(0, 0, arrowWidth, Height);
					_trackBar.Bounds = new System.Drawing.Rectangle(arrowWidth, 0, Width - (arrowWidth * 2), Height);
					_increase.Bounds = new System.Drawing.Rectangle(Width - arrowWidth, 0, arrowWidth, Height);
					_thumb.Bounds = new System.Drawing.Rectangle(thumbOffset, 0, thumbSize, Height);
					break;

				case Orientation.Vertical:
					int arrowHeight = DpiSystemInformation.VerticalScrollBarArrowHeightForDpi(DeviceDpi);
					int thumbBasis2 = Height - (arrowHeight * 2) - thumbSize;
					int thumbOffset2 = CalcThumbOffset(thumbBasis2);

					_decrease.Bounds = new System.Drawing.Rectangle(0, 0, Width, arrowHeight);
					_trackBar.Bounds = new System.Drawing.Rectangle(0, arrowHeight, Width, Height - (arrowHeight * 2));
					_increase.Bounds = new System.Drawing.Rectangle(0, Height - arrowHeight, Width, arrowHeight);
					_thumb.Bounds = new System.Drawing.Rectangle(0, thumbOffset2, Width, thumbSize);
					break;
			}
		}

		/// <summary>
		/// Maps Value linearly onto 0..s with truncating integer division. An empty range puts the
		/// thumb at 0.
		/// </summary>
		private int CalcThumbOffset(int s)
		{
			if (Maximum <= Minimum)
			{
				return 0;
			}

			return (Value - Minimum) * s / (Maximum - Minimum);
		}

		private int CalcThumbSize()
		{
			int basis = Orientation switch
						{
							Orientation.Horizontal => Width - (2 * DpiSystemInformation.GetHorizontalScrollBarArrowWidthForDpi(DeviceDpi)),
							Orientation.Vertical => Height - (2 * DpiSystemInformation.VerticalScrollBarArrowHeightForDpi(DeviceDpi)),
							_ => 0
						};

			int minSize = MinThumbSize * DeviceDpi / 96;
			// A track no longer than the minimum thumb gets no thumb at all.
			if (basis <= minSize)
			{
				return 0;
			}

			int result;
			// An empty range makes the thumb fill the whole track.
			if (Maximum <= Minimum)
			{
				result = basis;
			}
			else
			{
				// Thumb proportional to the visible page: track 200, LargeChange 10, range 90
				// gives 200*10/100 = 20. MulDiv rounds and avoids intermediate overflow; mono's kernel32
				// has no MulDiv, so there the same is computed in double.
				result = DpiSystemInformation.IsMono
					? (int)System.Math.Round((double)basis * LargeChange / ((Maximum - Minimum) + LargeChange), MidpointRounding.AwayFromZero)
					: Native.Kernel32.MulDiv(basis, LargeChange, (Maximum - Minimum) + LargeChange);
				// Small page-to-range ratios are floored at the DPI-scaled minimum so the thumb
				// stays grabbable.
				if (result < minSize)
				{
					result = minSize;
				}
			}

			return result;
		}

		private void OnThumbMoved(Object sender, EventArgs e)
		{
			const int trackBarStart = 0;

			int trackBarEnd;
			int position;
			switch (Orientation)
			{
				case Orientation.Horizontal:
					// The thumb's travel ends at the track length minus the thumb length.
					trackBarEnd = _trackBar.Width - _thumb.Width;
					position = _thumb.Left;
					break;

				case Orientation.Vertical:
					trackBarEnd = _trackBar.Height - _thumb.Height;
					position = _thumb.Top;
					break;

				default: return;
			}

			// The ends snap to Minimum and Maximum exactly. Between them the mapping truncates;
			// for example, position 74 of 149 over range 0..90 gives 44.
			if (position <= trackBarStart)
			{
				UpdateValue(Minimum, updateThumbLocation: false);
			}
			else if (position >= trackBarEnd)
			{
				UpdateValue(Maximum, updateThumbLocation: false);
			}
			else
			{
				UpdateValue(Minimum + ((Maximum - Minimum) * position / trackBarEnd), updateThumbLocation: false);
			}
		}

		private void OnDecreaseIsPressedChanged(Object sender, EventArgs e)
		{
			// Pressing starts the repeat stepping by SmallChange, and releasing stops it.
			if (((Widget)sender).IsPressed)
			{
				StartTimer(-SmallChange);
			}
			else
			{
				KillTimer();
			}
		}

		private void OnIncreaseIsPressedChanged(Object sender, EventArgs e)
		{
			if (((Widget)sender).IsPressed)
			{
				StartTimer(SmallChange);
			}
			else
			{
				KillTimer();
			}
		}

		private void OnTrackBarMouseDown(Object sender, WidgetMouseEventArgs e)
		{
			// Only a left click pages. Clicks before the thumb page down, clicks after it page up,
			// and clicks on the thumb start nothing.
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

		/// <summary>
		/// Releasing the mouse on the track ends any paging repeat.
		/// </summary>
		private void OnTrackBarMouseUp(Object sender, WidgetMouseEventArgs e) => KillTimer();
		/// <summary>
		/// Keys into the Events list for the three change events.
		/// </summary>
		private static readonly object ValueChangedEvent = new Object();

		private static readonly object MinimumChangedEvent = new Object();

		private static readonly object MaximumChangedEvent = new Object();

		/// <summary>
		/// Plain widget used for the arrow buttons. Its pressed state and renderer come from
		/// Widget, and the style supplies the drawing.
		/// </summary>
		private class ScrollbarButtonWidget : Widget
		{
			public ScrollbarButtonWidget()
				: base(WidgetFlags.None)
			{
			}
		}
	}
}
