/*
 * Lays out a titled group of toolbar buttons: a header strip with the group name and a hatched
 * pattern, and below it the visible children placed left to right as squares sized from the
 * group's height. The group's width is recomputed from its children whenever one is added,
 * removed, shown or hidden, or the group is resized, and drops to zero when none is visible. An
 * optional overlay covers the button area with a dark veil and three pulsing squares, and a timer
 * that runs only while the overlay is visible keeps repainting it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Dalledor.Framework;
using Dalledor.GdiPlus;
using Dalledor.Localization;
using Dalledor.Widgets;

namespace Dalledor.Video.Controls
{
	using Math = System.Math;
	internal class VideoToolbarButtonsGroupWidget : Widget
	{
		public VideoToolbarButtonsGroupWidget(IStringSource displayNameSource) : base(WidgetFlags.Enabled)
		{
			Verify.Argument.IsNotNull(displayNameSource, nameof(displayNameSource));

			DisplayNameSource = displayNameSource;
		}

		private static readonly Font DefaultFont = SystemFonts.MessageBoxFont ?? SystemFonts.DefaultFont;

		private static readonly int GroupHeaderHeight = DpiConverter.DefaultToCurrent.RescaleY(21);
		private static readonly int ButtonSpacing = DpiConverter.DefaultToCurrent.RescaleX(1);
		private static readonly int GroupVerticalPadding = DpiConverter.DefaultToCurrent.RescaleY(1);
		private static readonly int GroupHorizontalPadding = DpiConverter.DefaultToCurrent.RescaleX(1);

		private Color BackgroundColor { get; } = Color.FromArgb(51, 51, 55);

		private IStringSource DisplayNameSource { get; }

		/// <summary>
		/// The host control's font is used when there is one, so header text matches the
		/// surrounding control.
		/// </summary>
		private Font Font => HostControl?.Font ?? DefaultFont;

		public string DisplayName => DisplayNameSource.Value;

		private ProgressOverlayWidget _progressOverlay;
		private Color _progressOverlayColor = Color.FromArgb(89, 155, 37);

		public bool ShowProgressOverlay
		{
			// False both before the overlay is first created and while it is hidden.
			get => _progressOverlay is { IsVisible: true };
			set
			{
				if (value)
				{
					if (_progressOverlay == null)
					{
						// The overlay is created on first use and sized to the button area below
						// the header. The field is assigned before Parent is set, so OnWidgetAdded
						// already sees it as the overlay and neither arranges it as a button nor
						// subscribes to its visibility.
						_progressOverlay = new ProgressOverlayWidget
						{
							ForeColor = _progressOverlayColor,
							Bounds =
								new Rectangle(GroupHorizontalPadding,
								              GroupHeaderHeight + GroupVerticalPadding,
								              Width - 2 * GroupHorizontalPadding,
								              Height - GroupHeaderHeight - 2 * GroupVerticalPadding)
						};

						_progressOverlay.Parent = this;
					}
					else
					{
						_progressOverlay.IsVisible = true;
					}
				}
				else if (_progressOverlay != null)
					_progressOverlay.IsVisible = false;
			}
		}

		public Color ProgressOverlayColor
		{
			get => _progressOverlayColor;
			set
			{
				if (_progressOverlayColor != value)
				{
					_progressOverlayColor = value;

					if (_progressOverlay != null)
						_progressOverlay.ForeColor = value;
				}
			}
		}

		protected override void OnWidgetAdded(WidgetEventArgs e)
		{
			// The overlay is skipped here so it never takes a button slot or triggers a rearrange
			// when shown or hidden.
			if (e.Widget != _progressOverlay)
			{
				ArrangeChildren();
				e.Widget.IsVisibleChanged += OnButtonVisibilityChanged;
			}

			base.OnWidgetAdded(e);
		}

		protected override void OnWidgetRemoved(WidgetEventArgs e)
		{
			if (e.Widget != _progressOverlay)
			{
				ArrangeChildren();
				e.Widget.IsVisibleChanged -= OnButtonVisibilityChanged;
			}

			base.OnWidgetRemoved(e);
		}

		private void OnButtonVisibilityChanged(object sender, EventArgs e)
		{
			ArrangeChildren();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			ArrangeChildren();
			base.OnSizeChanged(e);
		}

		/// <summary>
		/// Buttons are squares whose side is the height left below the header and the vertical
		/// padding. With a header of 21, padding and spacing of 1 and a height of 60, the side is
		/// 37; two visible buttons go at x = 1 and x = 39, x ends at 77, and the trailing spacing
		/// is swapped for right padding to give a width of 77.
		/// </summary>
		private void ArrangeChildren()
		{
			if (!HasChildren)
			{
				Width = 0;
				return;
			}

			int size = Height - GroupHeaderHeight - 2 * GroupVerticalPadding;
			int x = GroupHorizontalPadding;

			for (int i = 0; i < Children.Count; i++)
			{
				Widget child = Children[i];

				if (child != _progressOverlay && child.IsVisible)
				{
					child.Bounds = new Rectangle(x, GroupHeaderHeight + GroupVerticalPadding, size, size);
					x += child.Width + ButtonSpacing;
				}
			}

			// Children exist but none is visible, so x never moved and the group collapses to zero
			// width.
			if (x == GroupHorizontalPadding)
				Width = 0;
			else
			{
				x += GroupHorizontalPadding - ButtonSpacing;
				Width = x;
			}

			// The overlay follows the new width so it keeps covering exactly the button row.
			if (_progressOverlay != null)
				_progressOverlay.Bounds = new Rectangle(GroupHorizontalPadding, GroupHeaderHeight + GroupVerticalPadding,
				                                        Width - 2 * GroupHorizontalPadding, size);
		}

		protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
		{
			if (context is GdiPlusRenderContext renderContextWinForms and { Graphics: { } })
			{
				RenderGdiPlus(renderContextWinForms.Graphics, location, clipRectangle);
			}
			else
			{
				base.OnRender(context, location, clipRectangle);
			}
		}

		private void RenderGdiPlus(Graphics graphics, Point location, Rectangle clipRectangle)
		{
			var groupRectangle = new Rectangle(location, Size);
			var groupHeaderRectangle = groupRectangle;
			groupHeaderRectangle.Height = GroupHeaderHeight;
			int textWidth = 0;

			// Header background
			graphics.GdiFill(Color.FromArgb(45, 45, 48),
			                 Rectangle.Intersect(groupHeaderRectangle, clipRectangle));

			// Header text
			string text = DisplayName;

			if (!String.IsNullOrWhiteSpace(text))
			{
				// EndEllipsis trims a name too long for the header, so the measured width never
				// exceeds the header.
				const TextFormatFlags flags = TextFormatFlags.EndEllipsis
				                              | TextFormatFlags.SingleLine
				                              | TextFormatFlags.VerticalCenter;

				// ReSharper disable once PossibleNullReferenceException
				var textSize = TextRenderer.MeasureText(graphics, text, Font, groupHeaderRectangle.Size, flags);
				textWidth = textSize.Width;

				TextRenderer.DrawText(graphics,
				                      text,
				                      Font,
				                      groupHeaderRectangle,
				                      Color.FromArgb(208, 208, 208),
				                      Color.FromArgb(45, 45, 48),
				                      flags);
			}

			// Pattern
			var patternRectangle = groupHeaderRectangle;
			// The pattern is a strip 5 pixels tall centered in the header, starting right after
			// the text and stopping 8 pixels short of the right edge; with no text it starts at
			// the left edge.
			patternRectangle.Height = DpiConverter.DefaultToCurrent.RescaleY(5);
			patternRectangle.Y += (groupHeaderRectangle.Height - patternRectangle.Height)/2;
			patternRectangle.X += textWidth;
			patternRectangle.Width -= textWidth + DpiConverter.DefaultToCurrent.RescaleX(8);

			if (patternRectangle.Width > 0 && patternRectangle.Height > 0)
			{
				using var brush = new HatchBrush(HatchStyle.Percent20,
				                                 Color.FromArgb(70, 70, 74),
				                                 Color.FromArgb(45, 45, 48));

				var oldOrigin = Point.Empty;

				try
				{
					oldOrigin = graphics.RenderingOrigin;
					// The hatch origin is aligned to the strip's position modulo 4 and restored
					// afterwards. Where the origin cannot be set and NotImplementedException is
					// thrown, the fill still goes ahead with the existing origin.
					graphics.RenderingOrigin = new Point(patternRectangle.X%4, patternRectangle.Y%4);
				}
				catch (NotImplementedException)
				{
				}

				graphics.FillRectangle(brush, patternRectangle);

				try
				{
					graphics.RenderingOrigin = oldOrigin;
				}
				catch (NotImplementedException)
				{
				}
			}

			// Content background
			var contentRectangle = groupRectangle;
			contentRectangle.Y += GroupHeaderHeight;
			contentRectangle.Height -= GroupHeaderHeight;
			// Only the part of the content area inside the clip rectangle is filled, and nothing
			// is drawn when that part is empty.
			contentRectangle = Rectangle.Intersect(contentRectangle, clipRectangle);

			if (contentRectangle.Width > 0 && contentRectangle.Height > 0)
			{
				graphics.GdiFill(BackgroundColor, contentRectangle);
			}
		}

		private sealed class ProgressOverlayWidget : Widget
		{
			public ProgressOverlayWidget() : base(WidgetFlags.None)
			{
				// The WidgetResources instance is not kept; _resources holds the Resources object
				// so visibility changes can reach its timer.
				_ = new WidgetResources(this, _resources = new Resources(this));
			}

			private Color _foreColor = Color.FromArgb(89, 155, 37);

			public Color ForeColor
			{
				get => _foreColor;
				set => _foreColor = value;
			}

			protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
			{
				if (context is GdiPlusRenderContext renderContextWinForms)
				{
					RenderGdiPlus(renderContextWinForms.Graphics, location, clipRectangle);
				}
			}

			private static int GetIntensity(long time)
			{
				// Time is folded into a triangle wave from 255 down to 0 and back every 2040
				// ticks: at 0 the value is 255, at 1020 it is |255 - 255| = 0, at 2040 it is 255
				// again. The outer Abs keeps a negative input, from subtracting the per-square
				// offset, inside that range.
				int value = Math.Abs(Math.Abs((int) (time/4 % 510)) - 255);

				if (value < 0)
					return 0;

				return value > 255 ? 255 : value;
			}

			private void RenderGdiPlus(Graphics graphics, Point location, Rectangle clipRectangle)
			{
				graphics.GdiFill(Color.FromArgb(200, 0, 0, 0), clipRectangle);

				var oldSmoothingMode = graphics.SmoothingMode;
				graphics.SmoothingMode = SmoothingMode.HighQuality;

				var objectSize = DpiConverter.DefaultToCurrent.Rescale(new Size(15, 15));
				int spacing = DpiConverter.DefaultToCurrent.RescaleX(5);

				int width = objectSize.Width*3 + 2*spacing;
				int x = location.X + (Width - width)/2;
				int y = location.Y + (Height - objectSize.Height)/2;

				// Masking the sign bit keeps the tick count non-negative after it wraps.
				long tickCount = Environment.TickCount & Int32.MaxValue;

				for (int i = 0; i < 3; i++, x += objectSize.Width + spacing)
				{
					var rectangle = new Rectangle(x, y, objectSize.Width, objectSize.Height);
					// Each square lags the previous one by 170 ticks, so the three pulse in
					// sequence. The color is scaled by intensity and the alpha is set to it: the
					// default green (89, 155, 37) at intensity 128 becomes (44, 77, 18) with alpha
					// 128.
					int intensity = GetIntensity(tickCount - i*170);
					int r = ForeColor.R*intensity/255;
					int g = ForeColor.G*intensity/255;
					int b = ForeColor.B*intensity/255;

					using var fillBrush = new SolidBrush(Color.FromArgb(intensity, r, g, b));
					using var cornerPath = GraphicsExtensions.GetRoundedRectangle(rectangle, 2F);
					graphics.FillPath(fillBrush, cornerPath);
				}

				graphics.SmoothingMode = oldSmoothingMode;
			}

			protected override void OnIsEffectiveVisibleChanged(EventArgs e)
			{
				// The timer runs only while the overlay is actually visible, so a hidden overlay
				// stops repainting.
				_resources.TimerIsEnabled = IsEffectiveVisible;

				base.OnIsEffectiveVisibleChanged(e);
			}

			private readonly Resources _resources;

			private sealed class Resources : IWidgetResources
			{
				public Resources(Widget widget)
				{
					Widget = widget;
				}

				private Widget Widget { get; }

				private Timer _timer;
				/// <summary>
				/// Starts true, so a timer created before any visibility change runs immediately; a
				/// value set before the timer exists is applied when it is created.
				/// </summary>
				private bool _timerIsEnabled = true;

				public bool TimerIsEnabled
				{
					get => _timerIsEnabled;
					set
					{
						if (_timerIsEnabled != value)
						{
							_timerIsEnabled = value;

							if (_timer != null)
								_timer.Enabled = value;
						}
					}
				}

				/// <summary>
				/// A null context disposes the timer and reports false; otherwise a 10-millisecond
				/// timer is created once and reused, and true is returned.
				/// </summary>
				public bool Update(IWidgetRenderContext renderContext)
				{
					if (renderContext == null)
					{
						if (_timer != null)
						{
							_timer.Dispose();
							_timer = null;
						}

						return false;
					}

					if (_timer == null)
					{
						_timer = new Timer { Interval = 10, Enabled = TimerIsEnabled };
						_timer.Tick += OnTimerTick;
					}

					return true;
				}

				private void OnTimerTick(object sender, EventArgs e)
				{
					// Each tick only invalidates the widget; the next render reads the tick count
					// again, which advances the animation.
					Widget.Invalidate();
				}
			}
		}
	}
}
