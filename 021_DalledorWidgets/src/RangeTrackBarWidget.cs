/*
 * A two-thumb horizontal range slider over a decimal range, where the left thumb marks Value1, the
 * right thumb marks Value2, and Value1 stays at or below Value2. Thumb drags and track clicks turn
 * a thumb's pixel position into a value through the tick widget or a linear mapping, clamp it
 * against the other value, and set the other thumb's layout margin from the new position. Setting
 * Minimum, Maximum, Value1 or Value2 in code goes the other way: UpdateLayout maps values to
 * pixels with ToPix and places both thumbs. Rendering draws an optional background, a track line
 * and a band between the thumbs, for either a GDI+ or an OpenGL context.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Dalledor.Widgets.Primitives;

namespace Dalledor.Widgets
{
	using Math = System.Math;
	public class RangeTrackBarWidget : Widget
	{
		/// <summary>
		/// Keys into the widget's Events list, so a handler slot exists only once someone
		/// subscribes.
		/// </summary>
		private static readonly object Value1ChangedEvent = new object();

		private static readonly object Value2ChangedEvent = new object();

		private Color _backColor;

		/// <summary>
		/// Child thumb whose Left holds the pixel position for Value1; its right edge is the point
		/// ToPix computes.
		/// </summary>
		private readonly ThumbWidget _leftThumb;

		/// <summary>
		/// Child thumb whose Left holds the pixel position for Value2, one pixel left of
		/// ToPix(Value2).
		/// </summary>
		private readonly ThumbWidget _rightThumb;

		private decimal _minimum;

		private decimal _maximum;

		/// <summary>
		/// Lower end of the selected range; every setter and UpdateValue1 keep it within Minimum
		/// and at most _value2.
		/// </summary>
		private decimal _value1;

		private decimal _value2;

		private readonly TrackTicksWidget _ticks;

		public event EventHandler Value1Changed
		{
			add { Events.AddHandler(Value1ChangedEvent, value); }

			remove { Events.RemoveHandler(Value1ChangedEvent, value); }
		}

		protected virtual void OnValue1Changed(EventArgs e)
		{
			Events.Raise(this, Value1ChangedEvent, e);
		}

		public event EventHandler Value2Changed
		{
			add { Events.AddHandler(Value2ChangedEvent, value); }

			remove { Events.RemoveHandler(Value2ChangedEvent, value); }
		}

		protected virtual void OnValue2Changed(EventArgs e)
		{
			Events.Raise(this, Value2ChangedEvent, e);
		}

		public RangeTrackBarWidget()
			: base(WidgetFlags.DisableChildrenScrollOptimization)
		{
			_minimum = 0;
			_maximum = 100;
			_backColor = Color.Transparent;

			// Both thumbs are 7 pixels wide, and the pixel-to-value formulas below take both
			// widths into account.
			_ticks = new TrackTicksWidget
					 {
						 Minimum = _minimum,
						 Maximum = _maximum,
						 Parent = this,
						 Height = 3
					 };

			_leftThumb = new TrackBarThumbWidget(HorizontalAlignment.Left)
						 {
							 Bounds = new Rectangle(0, 0, 7, 19),
							 Parent = this,
							 Layout = new WidgetLayout()
						 };
			_rightThumb = new TrackBarThumbWidget(HorizontalAlignment.Right)
						  {
							  Bounds = new Rectangle(0, 0, 7, 19),
							  Parent = this,
							  Layout = new WidgetLayout()
						  };
			_leftThumb.Moved += OnLeftThumbMoved;
			_rightThumb.Moved += OnRightThumbMoved;
		}

		/// <summary>
		/// A drag has already moved the left thumb, so only the value and the right thumb's margin
		/// follow. UpdateValue1 clamps the value against Value2 and Minimum.
		/// </summary>
		private void OnLeftThumbMoved(Object sender, ThumbMovedEventArgs e)
		{
			UpdateValue1(ToValue1(_leftThumb.Left));
			int right = _leftThumb.Left + _rightThumb.Width;

			_rightThumb.Layout.Margin = new Padding(right, 0, 0, 0);
			Invalidate();
		}

		private void OnRightThumbMoved(Object sender, ThumbMovedEventArgs e)
		{
			UpdateValue2(ToValue2(_rightThumb.Left));
			// Right margin equals the space from the right thumb's left edge to the widget's right
			// edge.
			_leftThumb.Layout.Margin = new Padding(0, 0, Width - _rightThumb.Left, 0);
			Invalidate();
		}

		protected override void OnIsEffectiveEnabledChanged(EventArgs e)
		{
			base.OnIsEffectiveEnabledChanged(e);
			Invalidate();
		}

		[DefaultValue(typeof(Color), "Transparent")]
		public Color BackColor
		{
			get { return _backColor; }

			set
			{
				if (_backColor != value)
				{
					_backColor = value;
					Invalidate();
				}
			}
		}

		public decimal Minimum
		{
			get { return _minimum; }

			set
			{
				if (_minimum != value)
				{
					// Change events are collected here and raised only at the end, after both
					// ends, the ticks and the layout are consistent, so handlers see the final
					// state.
					var raiseValue1Changed = false;
					var raiseValue2Changed = false;
					_minimum = value;
					// Example: with Minimum raised from 0 to 50 and values 20 and 80, Value1
					// becomes 50 and only Value1Changed fires.
					if (_value1 < _minimum)
					{
						_value1 = _minimum;
						raiseValue1Changed = true;
					}

					if (_value2 < _minimum)
					{
						_value2 = _minimum;
						raiseValue2Changed = true;
					}

					// Once Minimum passes Maximum, Maximum is pulled up to it and both values
					// collapse onto that single point.
					if (_maximum < _minimum)
					{
						_maximum = _minimum;
						if (_value1 > _maximum)
						{
							_value1 = _maximum;
							raiseValue1Changed = true;
						}

						if (_value2 > _maximum)
						{
							_value2 = _maximum;
							raiseValue2Changed = true;
						}
					}

					_ticks.Minimum = value;
					UpdateLayout();
					Invalidate();
					if (raiseValue1Changed)
					{
						OnValue1Changed(EventArgs.Empty);
					}

					if (raiseValue2Changed)
					{
						OnValue2Changed(EventArgs.Empty);
					}
				}
			}
		}

		public decimal Maximum
		{
			get { return _maximum; }

			set
			{
				if (_maximum != value)
				{
					var raiseValue1Changed = false;
					var raiseValue2Changed = false;
					// Mirror of the Minimum setter, with clamping going downward first and Minimum
					// pulled down when it exceeds the new Maximum.
					_maximum = value;
					if (_value1 > _maximum)
					{
						_value1 = _maximum;
						raiseValue1Changed = true;
					}

					if (_value2 > _maximum)
					{
						_value2 = _maximum;
						raiseValue2Changed = true;
					}

					if (_minimum > _maximum)
					{
						_minimum = _maximum;
						if (_value1 < _minimum)
						{
							_value1 = _minimum;
							raiseValue1Changed = true;
						}

						if (_value2 < _minimum)
						{
							_value2 = _minimum;
							raiseValue2Changed = true;
						}
					}

					_ticks.Maximum = value;
					UpdateLayout();
					Invalidate();
					if (raiseValue1Changed)
					{
						OnValue1Changed(EventArgs.Empty);
					}

					if (raiseValue2Changed)
					{
						OnValue2Changed(EventArgs.Empty);
					}
				}
			}
		}

		public decimal Value1
		{
			get { return _value1; }

			set
			{
				// The range check runs before anything changes, so a rejected value leaves the
				// state untouched.
				Verify.Argument.IsInRange(Minimum, value, Maximum, nameof(value));
				if (_value1 != value)
				{
					// Raising Value1 past Value2 drags Value2 along. Value2Changed is raised here,
					// before _value1 and the thumb layout change, so its handlers still see the
					// old Value1.
					if (value > _value2)
					{
						_value2 = value;
						OnValue2Changed(EventArgs.Empty);
					}

					_value1 = value;
					UpdateLayout();
					Invalidate();
					OnValue1Changed(EventArgs.Empty);
				}
			}
		}

		public decimal Value2
		{
			get { return _value2; }

			set
			{
				Verify.Argument.IsInRange(Minimum, value, Maximum, nameof(value));
				if (_value2 != value)
				{
					// Lowering Value2 below Value1 drags Value1 down with it, and Value1Changed
					// fires before _value2 is stored.
					if (value < _value1)
					{
						_value1 = value;
						OnValue1Changed(EventArgs.Empty);
					}

					_value2 = value;
					UpdateLayout();
					Invalidate();
					OnValue2Changed(EventArgs.Empty);
				}
			}
		}

		[CanBeNull]
		public ITickPlacement TickPlacement
		{
			get { return _ticks.TickPlacement; }

			set { _ticks.TickPlacement = value; }
		}

		/// <summary>
		/// Used after the user places the left thumb. It clamps into Minimum..Value2 and raises the
		/// event only on a real change. It does not touch the layout, because the thumb already
		/// sits where the user left it.
		/// </summary>
		private void UpdateValue1(decimal newValue)
		{
			if (newValue > _value2)
			{
				newValue = _value2;
			}

			if (newValue < Minimum)
			{
				newValue = Minimum;
			}

			if (_value1 != newValue)
			{
				_value1 = newValue;
				OnValue1Changed(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Counterpart of UpdateValue1 that clamps into Value1..Maximum.
		/// </summary>
		private void UpdateValue2(decimal newValue)
		{
			if (newValue < _value1)
			{
				newValue = _value1;
			}

			if (newValue > Maximum)
			{
				newValue = Maximum;
			}

			if (_value2 != newValue)
			{
				_value2 = newValue;
				OnValue2Changed(EventArgs.Empty);
			}
		}

		protected override void OnMouseDown(WidgetMouseEventArgs e)
		{
			if (IsEffectiveEnabled)
			{
				// Picks the thumb to move by comparing the click with the left thumb's right edge
				// and the right thumb's left edge. Ties go to the left thumb.
				int pos = e.X;

				int posLeftMax = _leftThumb.Left + _leftThumb.Width;
				int posRightMin = _rightThumb.Left;

				int distance1 = Math.Abs(pos - posLeftMax);
				int distance2 = Math.Abs(pos - posRightMin);

				bool leftThumb = pos < posLeftMax || distance1 <= distance2;
				if (leftThumb)
				{
					// Shifts the click so that it lands on the left thumb's rightmost column.
					// Example: a click at 40 with a 7-pixel thumb gives Left 34, clamped into 0 up
					// to the right thumb's Left minus 7.
					pos -= _leftThumb.Width - 1;
					if (pos < 0)
					{
						pos = 0;
					}
					else if (pos > _rightThumb.Left - _leftThumb.Width)
					{
						pos = _rightThumb.Left - _leftThumb.Width;
					}

					_leftThumb.Left = pos;
					UpdateValue1(ToValue1(pos));
					Invalidate();
				}
				else if (pos > posRightMin || distance2 < distance1)
				{
					// Keeps the right thumb between the left thumb's right edge and the widget's
					// right end.
					if (pos < _leftThumb.Left + _leftThumb.Width)
					{
						pos = _leftThumb.Left + _leftThumb.Width;
					}
					else if (pos > (Width - _rightThumb.Width))
					{
						pos = Width - _rightThumb.Width;
					}

					_rightThumb.Left = pos;
					UpdateValue2(ToValue2(pos));
					Invalidate();
				}
			}

			base.OnMouseDown(e);
		}

		protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
		{
			// The enabled and disabled states pick different colors for the band and the track
			// line.
			var baseBackColor = IsEffectiveEnabled ? Color.FromArgb(0x00, 0xa6, 0x43) : Color.FromArgb(80, 125, 80);
			var lineColor = IsEffectiveEnabled ? Color.FromArgb(0xe7, 0xe7, 0xe7) : Color.FromArgb(0xdc, 0xdc, 0xdc);
			var lineEdgeColor = Color.FromArgb(214, 214, 214);

			var rect = new Rectangle(location, Size);

			switch (context)
			{
				case GdiPlusRenderContext gdiPlusContext:
				{
					// The GDI+ path fills only the clip rectangle, while the OpenGL path below
					// fills the whole widget rectangle.
					if (_backColor != Color.Transparent)
					{
						using (var brush = new SolidBrush(_backColor))
						{
							gdiPlusContext.Graphics.FillRectangle(brush, clipRectangle);
						}
					}

					// Nothing is drawn on the track unless there is room between the two thumbs.
					if (Width > _leftThumb.Width + _rightThumb.Width)
					{
						var lineRectangle = new Rectangle(rect.X + _leftThumb.Width, rect.Y + 6 + 1, rect.Width - (_rightThumb.Width + _leftThumb.Width) + 1, 3);
						if (lineRectangle.Width > 0)
						{
							using (var brush = new SolidBrush(lineColor))
							{
								gdiPlusContext.Graphics.FillRectangle(brush, lineRectangle);
							}
						}

						// Outline one pixel larger on the left and top, drawn around the filled
						// line.
						var lineEdgeRectangle = lineRectangle;
						lineEdgeRectangle.X -= 1;
						lineEdgeRectangle.Y -= 1;
						lineEdgeRectangle.Height += 1;
						if (lineEdgeRectangle.Width > 0)
						{
							using (var pen = new Pen(lineEdgeColor))
							{
								gdiPlusContext.Graphics.DrawRectangle(pen, lineEdgeRectangle);
							}
						}

						int leftThumbRight = _leftThumb.Left + _leftThumb.Width;
						int rightThumbLeft = _rightThumb.Left;
						// Band between the thumbs' inner edges, 5 pixels high and starting one row
						// above the line. It is empty when the thumbs touch.
						var greenRectangle = new Rectangle(rect.X + leftThumbRight, rect.Y + 6, rightThumbLeft - leftThumbRight, 5);
						if (greenRectangle.Width > 0)
						{
							using (var brush = new SolidBrush(baseBackColor))
							{
								gdiPlusContext.Graphics.FillRectangle(brush, greenRectangle);
							}
						}
					}
				}
					break;

				case OpenGLRenderContext _:
				{
					if (_backColor != Color.Transparent)
					{
						OpenGL.Shapes.FillRectangle(rect, _backColor);
					}

					if (Width > _leftThumb.Width + _rightThumb.Width)
					{
						var lineRectangle = new Rectangle(rect.X + _leftThumb.Width, rect.Y + 6 + 1, rect.Width - (_rightThumb.Width + _leftThumb.Width) + 1, 3);
						if (lineRectangle.Width > 0)
						{
							OpenGL.Shapes.FillRectangle(lineRectangle, lineColor);
						}

						var lineEdgeRectangle = lineRectangle;
						lineEdgeRectangle.X -= 1;
						lineEdgeRectangle.Y -= 1;
						lineEdgeRectangle.Height += 1;
						if (lineEdgeRectangle.Width > 0)
						{
							OpenGL.Shapes.DrawRectangle(lineEdgeRectangle, lineEdgeColor);
						}

						int leftThumbRight = _leftThumb.Left + _leftThumb.Width;
						int rightThumbLeft = _rightThumb.Left;
						var greenRectangle = new Rectangle(rect.X + leftThumbRight, rect.Y + 6, rightThumbLeft - leftThumbRight, 5);
						if (greenRectangle.Width > 0)
						{
							OpenGL.Shapes.FillRectangle(greenRectangle, baseBackColor);
						}
					}
				}
					break;
			}
		}

#pragma warning disable SA1009
		/// <summary>
		/// Maps a value to the pixel of the left thumb's right edge. Example: Width 100 with
		/// 7-pixel thumbs gives a span of 87, so 50 in 0..100 maps to 43 + 7 = 50. An empty range
		/// returns the thumb width, which avoids dividing by zero.
		/// </summary>
		private int ToPix(decimal value) => Maximum <= Minimum ? _leftThumb.Width : (int)((value - Minimum) * (Width - (_leftThumb.Width + _rightThumb.Width - 1)) / (Maximum - Minimum)) + _leftThumb.Width;

		private decimal ToValue1(int pos)
		{
			// A value found by the tick widget for this pixel takes precedence over the linear
			// mapping.
			decimal? cvt1 = _ticks.TryFindValue(pos);
			if (cvt1.HasValue)
			{
				return cvt1.Value;
			}

			// Linear inverse over Width minus both thumb widths. Example: Width 100 and pos 43
			// give 100 * 43 / 86 = 50.
			return Minimum + ((Maximum - Minimum) * pos / (Width - (_leftThumb.Width + _rightThumb.Width)));
		}

		private decimal ToValue2(int pos)
		{
			// Converts the right thumb's Left into the same coordinate the left thumb's Left uses,
			// so one formula serves both thumbs.
			pos -= _leftThumb.Width - 1;
			decimal? cvt2 = _ticks.TryFindValue(pos);
			if (cvt2.HasValue)
			{
				return cvt2.Value;
			}

			return Minimum + ((Maximum - Minimum) * pos / (Width - (_leftThumb.Width + _rightThumb.Width)));
		}
#pragma warning restore SA1009

		private void UpdateLayout()
		{
			// Example: at Width 100 with values 0 and 100, pix1 is 7, so the left thumb's Left is
			// 0, and pix2 is 93, so the right thumb's Left is 93, flush with the right end.
			int pix1 = ToPix(Value1);
			int pix2 = ToPix(Value2) - 1;
			_leftThumb.Layout.Margin = new Padding(0, 0, Width - pix2, 0);
			_rightThumb.Layout.Margin = new Padding(pix1, 0, 0, 0);
			_leftThumb.Left = pix1 - _leftThumb.Width;
			_rightThumb.Left = pix2;
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			// Pixel positions depend on Width, so the thumbs are re-placed. The ticks strip sits
			// below them at Y 20, for example X 6 and width 88 at Width 100.
			UpdateLayout();
			_ticks.Bounds = new Rectangle(_leftThumb.Width - 1, 20, Width - _leftThumb.Width - _rightThumb.Width + 2, 4);

			base.OnSizeChanged(e);
		}
	}
}
