/*
 * Hosts one content widget inside an inner window that fills the view. A vertical bar is docked
 * right and a horizontal bar bottom, and the content scrolls by having its Left and Top set to the
 * negated bar values. UpdateLayout is the central step: content replacement, content resizing,
 * view resizing, visibility settings and DPI changes all rerun it. It decides which bars show,
 * reserves room for them through margins, and sets each bar's range from how far the content
 * overflows the inner window. Rendering fills only the background that opaque content leaves
 * uncovered.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.GdiPlus;
using Native;
using Dalledor.OpenGL;

namespace Dalledor.Widgets
{
	using Math = System.Math;

	/// <summary>
	/// Represents scrolling view widget.
	/// </summary>
	public class ScrollViewWidget : Widget
	{
		#region private fields

		/// <summary>
		/// Inner window that parents the content; it also moves the vertical bar directly on wheel
		/// input.
		/// </summary>
		private readonly ScrollWindowWidget _scrollWindow;
		private ScrollBarVisibility _verticalScrollbarVisibility;
		private ScrollBarVisibility _horizontalScrollbarVisibility;
		private Widget _content;
		private Color _backColor;

		#endregion

		#region ctor

		/// <summary>
		/// Initializes new instance of the <see cref="ScrollViewWidget"/> class.
		/// </summary>
		public ScrollViewWidget()
			: base(WidgetFlags.None)
		{
			_backColor = SystemColors.Window;

			// Both bars start hidden; the UpdateLayout call at the end of the constructor decides
			// their first visibility from the visibility settings.
			VerticalScrollbar = new ScrollBarWidget(Orientation.Vertical)
			{
				Layout = new WidgetLayout {Dock = DockStyle.Right},
				IsVisible = false,
			};

			HorizontalScrollBar = new ScrollBarWidget(Orientation.Horizontal)
			{
				Layout = new WidgetLayout {Dock = DockStyle.Bottom},
				IsVisible = false,
			};

			// The vertical bar is handed to the window so its wheel handler can change the bar's
			// value, which then reaches the content through OnVerticalScrollBarValueChanged.
			_scrollWindow = new ScrollWindowWidget(VerticalScrollbar) { Layout = new WidgetLayout { Dock = DockStyle.Fill } };

			VerticalScrollbar.ValueChanged += OnVerticalScrollBarValueChanged;

			HorizontalScrollBar.ValueChanged += OnHorizontalScrollBarValueChanged;

			Children.Add(_scrollWindow);
			Children.Add(VerticalScrollbar);
			Children.Add(HorizontalScrollBar);

			UpdateLayout();
		}

		private void OnVerticalScrollBarValueChanged(object sender, EventArgs e)
		{
			if (Content != null)
			{
				// Negating moves content up as the bar moves down: a value of 120 sets Top to
				// -120, so content row 120 sits at the window's top edge.
				Content.Top = -VerticalScrollbar.Value;
			}
		}

		private void OnHorizontalScrollBarValueChanged(object sender, EventArgs e)
		{
			if (Content != null)
			{
				// Same mapping horizontally: a value of 40 shifts the content 40 pixels to the
				// left.
				Content.Left = -HorizontalScrollBar.Value;
			}
		}

		#endregion

		#region public properties

		/// <summary>
		/// Gets/sets scroll view content.
		/// </summary>
		public Widget Content
		{
			get
			{
				return _content;
			}
			set
			{
				// Assigning the widget already shown does nothing, so handlers are never
				// subscribed twice to the same content.
				if (!ReferenceEquals(_content, value))
				{
					if (_content != null)
					{
						// The outgoing content is unhooked and moved back to the origin so it
						// keeps no scroll offset from this view.
						_content.SizeChanged -= OnContentSizeChanged;

						_scrollWindow.Children.Remove(_content);

						_content.Location = Point.Empty;
					}

					_content = value;

					if (_content != null)
					{
						// New content starts at the origin with both bars at zero, so the previous
						// content's scroll position is not carried over.
						_content.Location = Point.Empty;

						VerticalScrollbar.Value = 0;
						HorizontalScrollBar.Value = 0;

						_scrollWindow.Children.Add(_content);
						_content.SizeChanged += OnContentSizeChanged;
					}

					// Also runs when the content becomes null, which hides every bar not set to
					// always show.
					UpdateLayout();
				}
			}
		}

		/// <summary>
		/// Gets/sets back color.
		/// </summary>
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

		public bool AllowVScrollWithMouseWheel
		{
			// Forwards to the inner window, whose constructor turns wheel handling on by default.
			get	{ return _scrollWindow.HandlesMouseWheelEvents; }
			set { _scrollWindow.HandlesMouseWheelEvents = value; }
		}

		private void OnContentSizeChanged(object sender, EventArgs e)
		{
			UpdateLayout();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			// The bars and their ranges depend on the new Size, so layout is redone after the base
			// handler.
			UpdateLayout();
		}

		#endregion

		#region public properties

		/// <summary>
		/// Gets/sets vertical scrollbar visibility..
		/// </summary>
		public ScrollBarVisibility VerticalScrollbarVisibility
		{
			get
			{
				return _verticalScrollbarVisibility;
			}
			set
			{
				if (_verticalScrollbarVisibility != value)
				{
					_verticalScrollbarVisibility = value;

					UpdateLayout();
				}
			}
		}

		/// <summary>
		/// Gets/sets horizontal scrollbar visibility.
		/// </summary>
		public ScrollBarVisibility HorizontalScrollbarVisibility
		{
			get
			{
				return _horizontalScrollbarVisibility;
			}
			set
			{
				if (_horizontalScrollbarVisibility != value)
				{
					_horizontalScrollbarVisibility = value;

					UpdateLayout();
				}
			}
		}

		/// <summary>
		/// Gets vertical scrollbar.
		/// </summary>
		public ScrollBarWidget VerticalScrollbar { get; }

		/// <summary>
		/// Gets horizontal scrollbar.
		/// </summary>
		public ScrollBarWidget HorizontalScrollBar { get; }

		#endregion

		#region private methods

		/// <summary>
		/// Computes up to two background strips not covered by content, offset by location and
		/// clipped to bounds: rc1 to the right of the content and rc2 below it. Example: view
		/// 200x150, content Left -50, Width 180, Top 0, Height 100 gives foreWidth 130, backWidth
		/// 70, foreHeight 100, backHeight 50, so rc1 is (X+130, Y, 70, 100) and rc2 is (X, Y+100,
		/// 200, 50). Without content, all of bounds is returned as rc1.
		/// </summary>
		private void GetVisibleBackgroundAreas(Point location, Rectangle bounds, out Rectangle rc1, out Rectangle rc2)
		{
			if (Content == null)
			{
				rc1 = bounds;
				rc2 = Rectangle.Empty;

				return;
			}

			var foreWidth = Content.Left + Content.Width;

			// Content scrolled fully past the left edge counts as zero width rather than a
			// negative one.
			if (foreWidth < 0) foreWidth = 0;

			var foreHeight = Content.Top + Content.Height;

			if (foreHeight < 0) foreHeight = 0;

			var backWidth = Width - foreWidth;
			var backHeight = Height - foreHeight;

			if (backWidth < 0) backWidth = 0;
			if (backHeight < 0) backHeight = 0;

			// When the content reaches under the vertical bar, the strip becomes the bar's own
			// rectangle so the area behind the bar is still painted.
			if (VerticalScrollbar.IsVisible && foreWidth >= VerticalScrollbar.Left)
			{
				rc1 = Rectangle.Intersect(bounds, new Rectangle(location.X + VerticalScrollbar.Left, location.Y, VerticalScrollbar.Width, VerticalScrollbar.Height));
			}
			else
			{
				// Height - backHeight equals the smaller of Height and foreHeight, so this strip
				// ends where rc2 begins and the two do not overlap.
				rc1 = Rectangle.Intersect(bounds, new Rectangle(location.X + foreWidth, location.Y, backWidth, Height - backHeight));
			}

			if (HorizontalScrollBar.IsVisible && foreHeight >= HorizontalScrollBar.Top)
			{
				// Same rule for the horizontal bar, spanning the full width.
				rc2 = Rectangle.Intersect(bounds, new Rectangle(location.X, location.Y + HorizontalScrollBar.Top, Width, HorizontalScrollBar.Height));
			}
			else
			{
				rc2 = Rectangle.Intersect(bounds, new Rectangle(location.X, location.Y + foreHeight, Width, backHeight));
			}
		}

		/// <summary>
		/// Renders widget in GDI+ mode.
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="location"></param>
		/// <param name="clipRectangle"></param>
		private void RenderGdiPlus(Graphics graphics, Point location, Rectangle clipRectangle)
		{
			// The widget's rectangle at location, clipped to clipRectangle; nothing is painted
			// when it is empty or BackColor equals Color.Transparent.
			var bounds = Rectangle.Intersect(new Rectangle(location, Size), clipRectangle);

			var color = BackColor;

			//
			// First of all check that rectangle is visible and that our background color is not completely transparent.
			//
			if (bounds.Width <= 0 || bounds.Height <= 0 || color == Color.Transparent)
			{
				return;
			}

			// Content carrying the Opaque flag paints its own area, so only the uncovered strips
			// are filled; any other content gets the whole bounds filled.
			const WidgetFlags backFore = WidgetFlags.Opaque;

			//
			// Native GDI drawing functions don't support alpha, so they are used only for opaque colors,
			// and not under mono, whose gdi32 (libgdiplus) lacks them: there the managed brushes below fill.
			//
			if (color.A == 255 && !DpiSystemInformation.IsMono)
			{
				// While the HDC is held the Graphics object cannot draw, so it is released in the
				// finally block.
				var hDC = graphics.GetHdc();

				try
				{
					if (_content != null && (_content.Flags & backFore) == backFore)
					{
						GetVisibleBackgroundAreas(location, bounds, out var rectangle, out var rectangle2);

						// One GDI brush is created lazily for the first nonempty strip and reused
						// for the second; it stays default when both are empty, so cleanup is
						// skipped.
						IntPtr brush = default;
						IntPtr oldBrush = default;

						try
						{
							if (rectangle.Width > 0 && rectangle.Height > 0)
							{
								brush = Gdi32.CreateSolidBrush(Macro.RGB(color.R, color.G, color.B));

								oldBrush = Gdi32.SelectObject(hDC, brush);
								// With a null pen, GDI Rectangle leaves the right and bottom edge
								// unfilled, which is why one is added to Right and Bottom.
								Gdi32.SelectObject(hDC, Gdi32.GetStockObject(StockObject.NULL_PEN));

								Gdi32.Rectangle(hDC, rectangle.X, rectangle.Y, rectangle.Right + 1, rectangle.Bottom + 1);
							}

							if (rectangle2.Width > 0 && rectangle2.Height > 0)
							{
								if (brush == default)
								{
									brush = Gdi32.CreateSolidBrush(Macro.RGB(color.R, color.G, color.B));

									oldBrush = Gdi32.SelectObject(hDC, brush);
									Gdi32.SelectObject(hDC, Gdi32.GetStockObject(StockObject.NULL_PEN));
								}

								Gdi32.Rectangle(hDC, rectangle2.X, rectangle2.Y, rectangle2.Right + 1, rectangle2.Bottom + 1);
							}
						}
						finally
						{
							if (brush != default)
							{
								// The previous brush is selected back before deleting, since a GDI
								// object should not be deleted while still selected into a DC.
								Gdi32.SelectObject(hDC, oldBrush);
								Gdi32.DeleteObject(brush);
							}
						}
					}
					else
					{
						Dalledor.GdiPlus.Gdi.FillRectangle(hDC, color, bounds);
					}
				}
				finally
				{
					graphics.ReleaseHdc(hDC);
				}
			}
			else
			{
				//
				// We need to use managed brushes anyway to support transparent colors, so just one brush instead of two
				//
				Brush backgroundBrush = null;

				try
				{
					// Same opaque-content split as the native path; the brush stays null when both
					// strips are empty.
					if (_content != null && (_content.Flags & backFore) == backFore)
					{
						GetVisibleBackgroundAreas(location, bounds, out var rectangle, out var rectangle2);

						if (rectangle.Width > 0 && rectangle.Height > 0)
						{
							backgroundBrush = new SolidBrush(color);

							graphics.FillRectangle(backgroundBrush, rectangle);
						}

						if (rectangle2.Width > 0 && rectangle2.Height > 0)
						{
							if (backgroundBrush == null) backgroundBrush = new SolidBrush(color);

							graphics.FillRectangle(backgroundBrush, rectangle2);
						}
					}
					else
					{
						backgroundBrush = new SolidBrush(color);

						graphics.FillRectangle(backgroundBrush, bounds);
					}
				}
				finally
				{
					backgroundBrush?.Dispose();
				}
			}
		}

		/// <summary>
		/// Renders widget in OpenGL mode.
		/// </summary>
		/// <param name="location"></param>
		/// <param name="clipRectangle"></param>
		private void RenderOpenGl(Point location, Rectangle clipRectangle)
		{
			if (BackColor != Color.Transparent)
			{
				// OpenGL fills the whole widget rectangle, ignoring content opacity and the clip
				// rectangle.
				OpenGL.Shapes.FillRectangle(new Rectangle(location, Size), BackColor);
			}
		}

		#endregion

		#region protected methods

		protected internal override void OnDeviceDpiChanged(DeviceDpiChangedEventArgs e)
		{
			// Bars are resized to the DPI-specific thickness before UpdateLayout, because layout
			// subtracts that width and height.
			VerticalScrollbar.Width = DpiSystemInformation.GetVerticalScrollBarWidthForDpi(DeviceDpi);
			HorizontalScrollBar.Height = DpiSystemInformation.GetHorizontalScrollBarHeightForDpi(DeviceDpi);
			UpdateLayout();

			base.OnDeviceDpiChanged(e);
		}

		/// <summary>
		/// Handles widget rendering.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="location"></param>
		/// <param name="clipRectangle"></param>
		protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
		{
			// Dispatches on the context type; unknown contexts fall back to base rendering.
			switch (context)
			{
				case GdiPlusRenderContext c:
					RenderGdiPlus(c.Graphics, location, clipRectangle);
					break;
				case OpenGLRenderContext _:
					RenderOpenGl(location, clipRectangle);
					break;
				default:
					base.OnRender(context, location, clipRectangle);
					break;
			}
		}

		#endregion

		#region private helper methods

		private ScrollBarVisibility GetScrollBarVisibility(Orientation scrollBarOrientation)
		{
			return scrollBarOrientation switch
			{
				Orientation.Horizontal => HorizontalScrollbarVisibility,
				Orientation.Vertical => VerticalScrollbarVisibility,
				_ => ScrollBarVisibility.Never
			};
		}

		/// <summary>
		/// Always and Never decide alone; any other setting shows the bar only when content exists
		/// and is larger than availableSize along that axis.
		/// </summary>
		private bool ShouldShowScrollbar(Orientation scrollBarOrientation, Size availableSize)
		{
			var scrollbarVisibility = GetScrollBarVisibility(scrollBarOrientation);

			switch (scrollbarVisibility)
			{
				case ScrollBarVisibility.Always:
					return true;
				case ScrollBarVisibility.Never:
					return false;
			}

			if (Content == null)
			{
				return false;
			}

			return scrollBarOrientation switch
			{
				Orientation.Horizontal => availableSize.Width < Content.Width,
				Orientation.Vertical => availableSize.Height < Content.Height,
				_ => false
			};
		}

		/// <summary>
		/// Decides bar visibility in two passes, because one bar shrinks the room left for the
		/// other. Example: view 100x100, bar thickness 17, content 95x120. Pass one shows the
		/// vertical bar (100 &lt; 120) but not the horizontal one (100 &lt; 95 is false). The
		/// window shrinks to 83x100, and pass two also shows the horizontal bar because 83 &lt; 95.
		/// </summary>
		private void UpdateLayout()
		{
			var availableSize = Size;

			// Step 1
			// Step 1.1
			var verticalScrollBarShouldBeVisible = ShouldShowScrollbar(Orientation.Vertical, availableSize);

			// Step 1.2
			var horizontalScrollBarShouldBeVisible = ShouldShowScrollbar(Orientation.Horizontal, availableSize);

			// Step 1.3
			var windowSize = availableSize;

			if (verticalScrollBarShouldBeVisible)
			{
				windowSize.Width -= VerticalScrollbar.Width;
			}

			if (horizontalScrollBarShouldBeVisible)
			{
				windowSize.Height -= HorizontalScrollBar.Height;
			}

			// Step 2
			if (windowSize != availableSize)
			{
				// Only one re-check is made, against the size left after pass one's bars.
				availableSize = windowSize;

				verticalScrollBarShouldBeVisible = ShouldShowScrollbar(Orientation.Vertical, availableSize);
				horizontalScrollBarShouldBeVisible = ShouldShowScrollbar(Orientation.Horizontal, availableSize);
			}

			//
			// !!!NB We should both "real" size and available so that Scrolling would work as expected
			//
			availableSize = Size;

			if (verticalScrollBarShouldBeVisible)
			{
				availableSize.Width -= VerticalScrollbar.Width;
			}

			if (horizontalScrollBarShouldBeVisible)
			{
				availableSize.Height -= HorizontalScrollBar.Height;
			}

			VerticalScrollbar.IsVisible = verticalScrollBarShouldBeVisible;
			HorizontalScrollBar.IsVisible = horizontalScrollBarShouldBeVisible;

			// Right and bottom margins keep the inner window clear of the visible bars.
			var windowMargin = new Padding(0, 0, verticalScrollBarShouldBeVisible ? VerticalScrollbar.Width : 0, horizontalScrollBarShouldBeVisible ? HorizontalScrollBar.Height : 0);

			_scrollWindow.Layout.Margin = windowMargin;

			if (verticalScrollBarShouldBeVisible)
			{
				// Stops the vertical bar above the horizontal one so the two do not overlap in the
				// corner.
				var verticalScrollbarMargin = new Padding(0, 0, 0, horizontalScrollBarShouldBeVisible ? HorizontalScrollBar.Height : 0);

				VerticalScrollbar.Layout.Margin = verticalScrollbarMargin;
			}

			if (horizontalScrollBarShouldBeVisible)
			{
				// Stops the horizontal bar short of the vertical one for the same corner.
				var horizontalScrollBarMargin = new Padding(0, 0, verticalScrollBarShouldBeVisible ? VerticalScrollbar.Width : 0, 0);

				HorizontalScrollBar.Layout.Margin = horizontalScrollBarMargin;
			}

			var size = Content?.Size ?? Size.Empty;

			// How far the content is taller than the window, which is the largest scroll offset.
			var diffHeight = size.Height - _scrollWindow.Height;

			if (diffHeight <= 0)
			{
				// No overflow: the content is pinned to the top and the bar disabled with Maximum
				// 0.
				if (Content != null)
				{
					Content.Top = 0;
				}

				VerticalScrollbar.Maximum = 0;
				VerticalScrollbar.IsEnabled = false;
			}
			else
			{
				// Keeps the content from scrolling past its bottom after a resize: content 500 in
				// a 200 window gives diffHeight 300, so a Top of -350 becomes -300. With null
				// content the lifted comparison is false.
				if (Content?.Top < -diffHeight)
				{
					Content.Top = -diffHeight;
				}

				// One page equals the window height, kept at least 1 when the window has zero
				// height.
				VerticalScrollbar.LargeChange = _scrollWindow.Height > 0 ? _scrollWindow.Height : 1;
				VerticalScrollbar.Maximum = diffHeight;
				if (Content != null)
				{
					// The bar value is resynced to the possibly clamped Top.
					VerticalScrollbar.Value = -Content.Top;
				}
				VerticalScrollbar.IsEnabled = true;
			}

			// Horizontal counterpart, using width and Left.
			var diffWidth = size.Width - _scrollWindow.Width;

			if (diffWidth <= 0)
			{
				if (Content != null)
				{
					Content.Left = 0;
				}

				HorizontalScrollBar.Maximum = 0;
				HorizontalScrollBar.IsEnabled = false;
			}
			else
			{
				if (Content?.Left < -diffWidth)
				{
					Content.Left = -diffWidth;
				}

				HorizontalScrollBar.LargeChange = _scrollWindow.Width > 0 ? _scrollWindow.Width : 1;
				HorizontalScrollBar.Maximum = diffWidth;
				if (Content != null)
				{
					HorizontalScrollBar.Value = -Content.Left;
				}
				HorizontalScrollBar.IsEnabled = true;
			}
		}

		#endregion

		#region class ScrollWindowWidget

		private sealed class ScrollWindowWidget : Widget
		{
			#region ctor

			public ScrollWindowWidget(ScrollBarWidget verticalScrollBar)
				: base(WidgetFlags.None)
			{
				Verify.Argument.IsNotNull(verticalScrollBar, nameof(verticalScrollBar));

				VerticalScrollBar = verticalScrollBar;

				HandlesMouseWheelEvents = true;
			}

			#endregion

			#region private properties

			/// <summary>
			/// Gets vertical scrollbar.
			/// </summary>
			private ScrollBarWidget VerticalScrollBar { get; }

			#endregion

			#region protected methods

			protected override void OnMouseWheel(WidgetMouseEventArgs e)
			{
				// The system's per-notch wheel delta, which selects page or line scrolling below.
				var delta = SystemInformation.MouseWheelScrollDelta;

				var eDelta = e.Delta;

				if (delta < 0)
				{
					// A negative system delta means page scrolling: one LargeChange per event,
					// opposite to the wheel's sign.
					eDelta = VerticalScrollBar.LargeChange * -Math.Sign(eDelta);
				}
				else
				{
					// A zero system delta is replaced by the event's own magnitude, giving one
					// step per event.
					if (delta == 0) delta = Math.Abs(eDelta);

					// Integer division counts whole notches, negated so a positive delta lowers
					// the value. Example: Delta 240, system delta 120, SmallChange 5 gives -10; a
					// Delta of 60 gives 0.
					eDelta /= -delta;
					eDelta *= VerticalScrollBar.SmallChange;
				}

				var value = VerticalScrollBar.Value + eDelta;

				// Clamped to the bar's range before assigning.
				if (value < VerticalScrollBar.Minimum)
				{
					value = VerticalScrollBar.Minimum;
				}
				else if (value > VerticalScrollBar.Maximum)
				{
					value = VerticalScrollBar.Maximum;
				}

				VerticalScrollBar.Value = value;

				base.OnMouseWheel(e);
			}

			#endregion
		}

		#endregion
	}
}
