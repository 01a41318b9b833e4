/*
 * A horizontal slider with a decimal Value between Minimum and Maximum, built from a child thumb
 * widget and a child tick strip. Setting Value, Minimum or Maximum, or resizing, positions the
 * thumb from the value through ToPix. Dragging the thumb or clicking the track goes the other way
 * through ToValue and UpdateValue, which leave the thumb where it is. The range setters clamp the
 * value into the new range and raise ValueChanged only when it moved.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.GdiPlus;
using Dalledor.OpenGL;
using Dalledor.Widgets.Primitives;

namespace Dalledor.Widgets
{
	using Math = System.Math;

	/// <summary>
	/// Represents a single track bar.
	/// </summary>
	public class TrackBarWidget : Widget
	{
		#region private fields

		/// <summary>
		/// Key for this widget's handler in the Events list.
		/// </summary>
		private static readonly object ValueChangedEvent = new object();
		private Color _backColor;
		private TrackTicksWidget _ticks;
		private ThumbWidget _thumb;
		private decimal _minimum;
		private decimal _maximum;
		private decimal _value;

		#endregion

		#region public events

		/// <summary>
		/// Occurs when current value of the track bar is changed.
		/// </summary>
		public event EventHandler ValueChanged
		{
			add
			{
				Events.AddHandler(ValueChangedEvent, value);
			}
			remove
			{
				Events.RemoveHandler(ValueChangedEvent, value);
			}
		}

		/// <summary>
		/// Raises the <see cref="ValueChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnValueChanged(EventArgs e)
		{
			Events.Raise(this, ValueChangedEvent, e);
		}

		#endregion

		#region ctor

		/// <summary>
		/// Defaults to range 0..100 with a transparent background and an 11x19 thumb; OnSizeChanged
		/// later replaces the tick strip's bounds.
		/// </summary>
		public TrackBarWidget()
			: base(WidgetFlags.DisableChildrenScrollOptimization)
		{
			_minimum = 0;
			_maximum = 100;
			_backColor = Color.Transparent;

			_ticks = new TrackTicksWidget()
			{
				Minimum = _minimum,
				Maximum = _maximum,

				Parent = this,
				Height = 3
			};

			_thumb = new TrackBarThumbWidget(HorizontalAlignment.Center)
			{
				Bounds = new Rectangle(0, 0, 11, 19),
				Parent = this,
				Layout = new WidgetLayout()
			};

			_thumb.Moved += OnThumbMoved;

			HandlesMouseWheelEvents = true;
		}

		private void OnThumbMoved(object sender, ThumbMovedEventArgs e)
		{
			// The thumb's left edge is mapped to a value; the thumb is not snapped back to that
			// value's pixel.
			UpdateValue(ToValue(_thumb.Left));
			Invalidate();
		}

		#endregion

		/// <summary>
		/// Gets/sets tick placement.
		/// </summary>
		[CanBeNull]
		public ITickPlacement TickPlacement { get { return _ticks.TickPlacement; } set { _ticks.TickPlacement = value; } }

		/// <summary>
		/// Gets/sets step size.
		/// </summary>
		public decimal Step { get; set; } = 1;

		/// <summary>
		/// Gets/sets back color.
		/// </summary>
		[DefaultValue(typeof(Color), "Transparent")]
		public Color BackColor
		{
			get
			{
				return _backColor;
			}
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
		/// Gets/sets minimum value for track bar.
		/// </summary>
		public decimal Minimum
		{
			get
			{
				return _minimum;
			}
			set
			{
				if (_minimum != value)
				{
					var valueChanged = false;

					_minimum = value;

					// Example: value 90, new Minimum 80, Maximum 60 pushes Maximum up to 80, then
					// the value drops from 90 to 80.
					if (_value < _minimum)
					{
						_value = _minimum;
						valueChanged = true;
					}
					if (_maximum < _minimum)
					{
						_maximum = _minimum;

						if (_value > _maximum)
						{
							_value = _maximum;
							valueChanged = true;
						}
					}

					_ticks.Minimum = value;

					UpdateLayout();
					Invalidate();

					// ValueChanged is raised last, after the thumb has moved and a repaint is
					// requested.
					if (valueChanged)
					{
						OnValueChanged(EventArgs.Empty);
					}
				}
			}
		}

		/// <summary>
		/// Gets/sets maximum value for track bar.
		/// </summary>
		public decimal Maximum
		{
			get
			{
				return _maximum;
			}
			set
			{
				if (_maximum != value)
				{
					var valueChanged = false;

					_maximum = value;

					// Mirror of the Minimum setter: an old Minimum above the new Maximum is pulled
					// down to it.
					if (_value > _maximum)
					{
						_value = _maximum;
						valueChanged = true;
					}
					if (_minimum > _maximum)
					{
						_minimum = _maximum;

						if (_value < _minimum)
						{
							_value = _minimum;
							valueChanged = true;
						}
					}

					_ticks.Maximum = value;

					UpdateLayout();
					Invalidate();

					if (valueChanged)
					{
						OnValueChanged(EventArgs.Empty);
					}
				}
			}
		}

		/// <summary>
		/// Gets/sets current value.
		/// </summary>
		public decimal Value
		{
			get
			{
				return _value;
			}
			set
			{
				// The range is checked before any state changes.
				Verify.Argument.IsInRange(Minimum, value, Maximum, nameof(value));

				if (_value != value)
				{
					_value = value;

					UpdateLayout();
					Invalidate();

					OnValueChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Used by the drag and click paths: clamps only at Minimum and neither moves the thumb nor
		/// invalidates.
		/// </summary>
		private void UpdateValue(decimal newValue)
		{
			if (newValue < Minimum)
			{
				newValue = Minimum;
			}

			if (_value != newValue)
			{
				_value = newValue;

				OnValueChanged(EventArgs.Empty);
			}
		}

		#region protected methods

		/// <summary>
		/// Modifies track bar value according to mouse wheel changes.
		/// </summary>
		/// <param name="e">Event data.</param>
		protected override void OnMouseWheel(WidgetMouseEventArgs e)
		{
			// One Step per event whatever the delta's size: Value 10, Step 1, Delta -120 gives 9.
			var value = Math.Sign(e.Delta) * Step + Value;

			if (value < Minimum)
			{
				value = Minimum;
			}
			else if (value > Maximum)
			{
				value = Maximum;
			}

			// Set through Value so the thumb is repositioned and the range is checked.
			Value = value;

			base.OnMouseWheel(e);
		}

		protected override void OnMouseDown(WidgetMouseEventArgs e)
		{
			if (IsEffectiveEnabled)
			{
				// Centers the thumb on the click, clamped to the track: Width 111 and thumb 11 put
				// a click at x 3 at 0 and one at x 60 at 55.
				var pos = e.X - _thumb.Width / 2;

				if (pos < 0)
				{
					pos = 0;
				}
				else if (pos > Width - _thumb.Width)
				{
					pos = Width - _thumb.Width;
				}

				_thumb.Left = pos;

				UpdateValue(ToValue(pos));
			}

			base.OnMouseDown(e);
		}

		protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
		{
			var color_Fill = Color.FromArgb(231, 231, 231);
			var color_Line = Color.FromArgb(214, 214, 214);

			var rectangle = new Rectangle(location, Size);

			switch (context)
			{
				case GdiPlusRenderContext c:
					{
						if (_backColor != Color.Transparent)
						{
							using var brush = new SolidBrush(_backColor);
							c.Graphics.FillRectangle(brush, clipRectangle);
						}

						// The groove runs from thumb center to thumb center and is drawn only when
						// the widget is wider than the thumb.
						if (Width > _thumb.Width)
						{
							// GDI+ DrawRectangle covers width+1 by height+1 pixels, so the fill is
							// inset one pixel to sit inside the 4-pixel frame.
							var intensivity = new Rectangle(rectangle.X + _thumb.Width / 2 + 1, rectangle.Y + 6 + 1, rectangle.Width - _thumb.Width - 1, 3);

							if (intensivity.Width > 0)
							{
								using var brush = new SolidBrush(color_Fill);
								c.Graphics.FillRectangle(brush, intensivity);
							}

							var frame = new Rectangle(rectangle.X + _thumb.Width / 2, rectangle.Y + 6, rectangle.Width - _thumb.Width, 4);

							if (frame.Width > 0)
							{
								using var pen = new Pen(color_Line);
								c.Graphics.DrawRectangle(pen, frame);
							}
						}
					}
					break;
				case OpenGLRenderContext _:
					{
						if (_backColor != Color.Transparent)
						{
							OpenGL.Shapes.FillRectangle(rectangle, _backColor);
						}

						if (Width > _thumb.Width)
						{
							var intensivity = new Rectangle(rectangle.X + _thumb.Width / 2, rectangle.Y + 6, rectangle.Width - _thumb.Width, 4);

							if (intensivity.Width > 0)
							{
								OpenGL.Shapes.FillRectangle(intensivity, color_Fill);
							}

							var frame = new Rectangle(rectangle.X + _thumb.Width / 2, rectangle.Y + 6, rectangle.Width - _thumb.Width, 4);

							if (frame.Width > 0)
							{
								OpenGL.Shapes.DrawRectangle(frame, color_Line);
							}
						}
					}
					break;
			}
		}

		#endregion

		#region private helper methods

		/// <summary>
		/// Returns the thumb's right edge for value: range 0..100, Width 111, thumb 11 and value 50
		/// give 50*100/100+11 = 61, and UpdateLayout then sets Left to 50.
		/// </summary>
		private int ToPix(decimal value)
		{
			if (Maximum == Minimum)
			{
				// An empty range returns the thumb width, placing the thumb at 0 and avoiding
				// division by zero.
				return _thumb.Width;
			}

			return (int)((value - Minimum) * (Width - _thumb.Width) / (Maximum - Minimum)) + _thumb.Width;
		}

		/// <summary>
		/// pos is the thumb's left edge; both ends map exactly to Minimum and Maximum, and a tick
		/// found by _ticks.TryFindValue supplies its value.
		/// </summary>
		private decimal ToValue(int pos)
		{
			if (pos <= 0)
			{
				return Minimum;
			}

			if (pos >= Width - _thumb.Width)
			{
				return Maximum;
			}

			var tick = _ticks.TryFindValue(pos);

			if (tick != null)
			{
				return tick.Value;
			}

			// Linear mapping without rounding to Step: a 300-pixel track and pos 100 over 0..100
			// give 33.33.
			return Minimum + (Maximum - Minimum) * pos / (Width - _thumb.Width);
		}

		private void UpdateLayout()
		{
			var pos = ToPix(Value);

			_thumb.Left = pos - _thumb.Width;
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			// The thumb is repositioned for the new Width before the tick strip is sized from the
			// thumb's width.
			UpdateLayout();

			// The tick strip spans thumb center to thumb center, plus one pixel, at y 20.
			_ticks.Bounds = new Rectangle(_thumb.Width / 2, 20, Width - _thumb.Width + 1, 4);

			base.OnSizeChanged(e);
		}

		#endregion
	}
}
