/*
 * A WinForms control that shows a vertical stack of clickable tab headers, each with an icon and a
 * caption, and marks one as selected. The control hosts a single root stack widget through an
 * adapter and docks it to fill the control. Assigning TabHeaders rebuilds one header widget per
 * TabHeader, stacks them top to bottom at a fixed scaled height, and selects the first. A left
 * mouse press on a header moves the selection: the stack widget clears the old header's flag, sets
 * the new one and raises its event, which the control re-raises as its own SelectedTabChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

using Dalledor;
using Dalledor.Framework;
using Dalledor.GdiPlus;
using Dalledor.Widgets;

using Image = System.Drawing.Image;

namespace Recar2.Controls
{
	class TabSelectorControl : Control
	{
		/// <summary>
		/// One header row wrapping a TabHeader; it draws itself according to its selected and hover
		/// state.
		/// </summary>
		private class TabHeaderWidget : Widget
		{
			/// <summary>
			/// Computed once, when the type is first used, from the current DPI scale.
			/// </summary>
			private static readonly SizeF arrowSize = DpiConverter.DefaultToCurrent.Rescale(new SizeF(6, 6));
			private static readonly SizeF cornerSize = DpiConverter.DefaultToCurrent.Rescale(new SizeF(4, 4));
			private bool _isSelected;

			public TabHeader TabHeader { get; }

			public string Text => TabHeader.DisplayName;

			public Image Icon => TabHeader.Icon;

			public bool IsSelected
			{
				get => _isSelected;
				set
				{
					// Invalidates only on a real change, so repeated assignments do not trigger
					// extra repaints.
					if (_isSelected != value)
					{
						_isSelected = value;
						Invalidate();
					}
				}
			}

			public TabHeaderWidget(TabHeader tabHeader)
				: base()
			{
				Verify.Argument.IsNotNull(tabHeader, nameof(tabHeader));

				Cursor = Cursors.Hand;
				TabHeader = tabHeader;
			}

			protected override void OnIsMouseOverChanged(EventArgs e)
			{
				// Paint ignores hover for a selected header, so only an unselected one needs a
				// repaint here.
				if (!IsSelected)
				{
					Invalidate();
				}

				base.OnIsMouseOverChanged(e);
			}

			private static void FillAndDrawPath(Graphics graphics, GraphicsPath path, Color fillColor, Color drawColor)
			{
				// Restored at the end so the antialiasing used for the rounded path does not carry
				// over to the icon and text drawn later on the same Graphics.
				SmoothingMode oldSmoothingMode = graphics.SmoothingMode;
				graphics.SmoothingMode = SmoothingMode.HighQuality;

				using (var brush = new SolidBrush(fillColor))
				{
					graphics.FillPath(brush, path);
				}

				using (var pen = new Pen(drawColor))
				{
					graphics.DrawPath(pen, path);
				}

				graphics.SmoothingMode = oldSmoothingMode;
			}

			/// <summary>
			/// Adds the top corners, an optional notch in the right edge, then the bottom corners,
			/// and CloseFigure adds the left edge. The -1 offsets keep the right and bottom strokes
			/// inside bounds. With a 6x6 arrow and a 62-pixel header at Y 0, the notch runs from
			/// (Right-1, 24) in to (Right-7, 30) and back out to (Right-1, 36).
			/// </summary>
			private static GraphicsPath GetBorderGraphicsPath(Rectangle bounds, bool withArrow)
			{
				var graphicsPath = new GraphicsPath();

				graphicsPath.AddArc(new RectangleF(bounds.X, bounds.Y, cornerSize.Width, cornerSize.Height), 180, 90);
				graphicsPath.AddArc(new RectangleF(bounds.Right - 1 - cornerSize.Width, bounds.Y, cornerSize.Width, cornerSize.Width), -90, 90);

				if (withArrow)
				{
					graphicsPath.AddLine(bounds.Right - 1, bounds.Y + bounds.Height / 2 - arrowSize.Height - 1, bounds.Right - arrowSize.Width - 1, bounds.Y + bounds.Height / 2 - 1);
					graphicsPath.AddLine(bounds.Right - arrowSize.Width - 1, bounds.Y + bounds.Height / 2 - 1, bounds.Right - 1, bounds.Y + bounds.Height / 2 + arrowSize.Height - 1);
				}

				graphicsPath.AddArc(new RectangleF(bounds.Right - 1 - cornerSize.Width, bounds.Bottom - 1 - cornerSize.Height, cornerSize.Width, cornerSize.Height), 0, 90);
				graphicsPath.AddArc(new RectangleF(bounds.X, bounds.Bottom - 1 - cornerSize.Height, cornerSize.Width, cornerSize.Height), 90, 90);
				graphicsPath.CloseFigure();

				return graphicsPath;
			}

			private void Paint(Graphics graphics, Rectangle bounds)
			{
				if (IsSelected)
				{
					if (IsSelected)
					{
						// Shows only inside the notch, because the path fill drawn next covers the
						// rest. It paints over whatever the parent drew in that column, such as
						// its separator line.
						var rect = new RectangleF(bounds.Right - arrowSize.Width, bounds.Y + cornerSize.Height, arrowSize.Width, bounds.Height - cornerSize.Height * 2);
						graphics.FillRectangle(Brushes.White, rect);
					}

					using (GraphicsPath graphicsPath = GetBorderGraphicsPath(bounds, true))
					{
						FillAndDrawPath(graphics, graphicsPath, Color.FromArgb(255, 228, 138), Color.FromArgb(194, 132, 53));
					}
				}
				else if (IsMouseOver)
				{
					using (GraphicsPath graphicsPath = GetBorderGraphicsPath(bounds, false))
					{
						FillAndDrawPath(graphics, graphicsPath, Color.FromArgb(253, 233, 157), Color.FromArgb(241, 202, 88));
					}
				}

				Image icon = Icon;
				if (icon != null)
				{
					// Centred on the widget's own Width. For example, an 80-pixel-wide header with
					// a 32-pixel icon places the icon 24 pixels from its left edge.
					int iconX = bounds.X + (Width - icon.Width) / 2;
					int iconY = bounds.Y + DpiConverter.DefaultToCurrent.RescaleY(8);
					graphics.DrawImage(icon, new Point(iconX, iconY));
				}

				if (!string.IsNullOrWhiteSpace(Text))
				{
					// The caption sits in a band at the bottom of the header. At default scale, a
					// 62-pixel header at Y 0 gets a text band from Y 38 to 62.
					int textHeight = DpiConverter.DefaultToCurrent.RescaleY(24);
					var textRect = bounds;
					textRect.Y += bounds.Height - textHeight;
					textRect.Height = textHeight;
					TextRenderer.DrawText(graphics, Text, SystemFonts.MessageBoxFont, textRect, Color.Black, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
				}
			}

			protected override void OnRender(Graphics graphics, Point location, Rectangle clipRectangle)
			{
				var rectangle = new Rectangle(location, Bounds.Size);
				Paint(graphics, rectangle);
			}
		}

		/// <summary>
		/// Owns the header widgets and the current selection, and paints the background and the
		/// right-edge separator.
		/// </summary>
		private class TabHeadersStackWidget : Widget
		{
			private static readonly object SelectedTabChangedEvent = new object();

			private TabHeaderWidget _selectedTab;
			/// <summary>
			/// Kept as given and compared by reference in the setter.
			/// </summary>
			private IReadOnlyList<TabHeader> _imageSourceFactories;

			public event EventHandler SelectedTabChanged
			{
				add => Events.AddHandler(SelectedTabChangedEvent, value);
				remove => Events.RemoveHandler(SelectedTabChangedEvent, value);
			}

			protected virtual void OnSelectedTabChanged(EventArgs e)
			{
				Events.Raise(this, SelectedTabChangedEvent, e);
			}

			public Color BackColor { get; } = SystemColors.Window;

			public TabHeadersStackWidget()
				: base()
			{
			}

			public IReadOnlyList<TabHeader> TabHeaders
			{
				get { return _imageSourceFactories; }
				set
				{
					// Only a different list reference triggers a rebuild, so changing the contents
					// of the same list does nothing. Clearing the selection first can raise
					// SelectedTabChanged, and selecting the first new header raises it again. A
					// null or empty list leaves no children and no selection.
					if (_imageSourceFactories != value)
					{
						_imageSourceFactories = value;

						SelectedTabHeader = null;
						Children.Clear();

						if (_imageSourceFactories != null)
						{
							int tabHeight = DpiConverter.DefaultToCurrent.RescaleY(62);

							int y = 0;
							foreach (TabHeader tabHeader in _imageSourceFactories)
							{
								// Each header takes the stack's current Width, and the left and
								// right anchors let the layout stretch it when the stack resizes.
								// The n-th header starts at y = n * tabHeight.
								var tabWidget = new TabHeaderWidget(tabHeader)
								{
									Bounds = new Rectangle(0, y, Width, tabHeight),
									Layout = new WidgetLayout
									{
										Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
									}
								};

								if (SelectedTabHeader == null)
								{
									SelectedTabHeader = tabWidget;
								}

								Children.Add(tabWidget);

								y += tabHeight;

								tabWidget.MouseDown += OnTabMouseDown;
							}
						}
					}
				}
			}

			private void OnTabMouseDown(object sender, WidgetMouseEventArgs e)
			{
				// Only a press reported as exactly the left button changes the selection.
				if (e.Buttons == MouseButtons.Left)
				{
					var tabWidget = (TabHeaderWidget)sender;
					SelectedTabHeader = tabWidget;
				}
			}

			public TabHeaderWidget SelectedTabHeader
			{
				get => _selectedTab;
				// Accepts any header widget or null without checking that it is a child;
				// SelectedTabChanged fires only when the reference actually changes.
				set
				{
					if (_selectedTab != value)
					{
						if (_selectedTab != null)
						{
							_selectedTab.IsSelected = false;
						}

						_selectedTab = value;

						if (_selectedTab != null)
						{
							_selectedTab.IsSelected = true;
						}

						OnSelectedTabChanged(EventArgs.Empty);
					}
				}
			}

			/// <summary>
			/// Draws a 1-pixel column at the right edge in three parts: the top 36 pixels fade from
			/// BackColor to grey, the middle is solid grey, and the bottom 36 pixels fade back to
			/// BackColor. Each part is drawn only if it intersects the clip rectangle. The gradient
			/// endpoints start at y 0 and end at Height, so they line up with the rectangles when
			/// the stack is rendered at y 0.
			/// </summary>
			private void RenderSeparator(Graphics graphics, Rectangle bounds, Rectangle clipRectangle)
			{
				var separatorRect1 = new Rectangle(bounds.Right - 1, bounds.Y, 1, 36);
				var separatorRect2 = new Rectangle(bounds.Right - 1, bounds.Y + 36, 1, bounds.Height - 72);
				var separatorRect3 = new Rectangle(bounds.Right - 1, bounds.Bottom - 36, 1, 36);
				var color = Color.FromArgb(215, 215, 215);

				if (!Rectangle.Intersect(separatorRect1, clipRectangle).IsEmpty)
				{
					using (var brush = new LinearGradientBrush(new Point(0, 0), new Point(0, 36), BackColor, color))
					{
						graphics.FillRectangle(brush, separatorRect1);
					}
				}

				if (!Rectangle.Intersect(separatorRect2, clipRectangle).IsEmpty)
				{
					using (var brush = new SolidBrush(color))
					{
						graphics.FillRectangle(brush, separatorRect2);
					}
				}

				if (!Rectangle.Intersect(separatorRect3, clipRectangle).IsEmpty)
				{
					using (var brush = new LinearGradientBrush(new Point(0, Height - 36), new Point(0, Height), color, BackColor))
					{
						graphics.FillRectangle(brush, separatorRect3);
					}
				}
			}

			protected override void OnRender(Graphics graphics, Point location, Rectangle clipRectangle)
			{
				var rectangle = new Rectangle(location, Size);

				using (var brush = new SolidBrush(BackColor))
				{
					graphics.FillRectangle(brush, rectangle);
				}

				RenderSeparator(graphics, rectangle, clipRectangle);
			}
		}

		/// <summary>
		/// Key for the control's own event, separate from the stack widget's key.
		/// </summary>
		private static readonly object SelectedTabChangedEvent = new object();

		public event EventHandler SelectedTabChanged
		{
			add => Events.AddHandler(SelectedTabChangedEvent, value);
			remove => Events.RemoveHandler(SelectedTabChangedEvent, value);
		}

		protected virtual void OnSelectedTabChanged(EventArgs e) => (Events[SelectedTabChangedEvent] as EventHandler)?.Invoke(this, e);

		private readonly ControlWidgetAdapter _adapter;
		private readonly TabHeadersStackWidget _widget;

		public TabSelectorControl()
		{
			// The control paints everything itself; together with the empty OnPaintBackground, no
			// background erase happens before the widgets draw.
			SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			// Not a container and not selectable, so the control does not take input focus.
			SetStyle(ControlStyles.ContainerControl | ControlStyles.Selectable, false);

			var adapter = new ControlWidgetAdapter(this, false);

			var widget = new TabHeadersStackWidget()
			{
				Layout = new WidgetLayout
				{
					Dock = DockStyle.Fill,
				},
			};

			adapter.RootWidget = widget;

			_adapter = adapter;
			_widget = widget;

			// Forwards the stack widget's selection changes to subscribers of the control.
			_widget.SelectedTabChanged += OnSelectedTabChanged;
		}

		private void OnSelectedTabChanged(object sender, EventArgs e) => OnSelectedTabChanged(e);

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IReadOnlyList<TabHeader> TabHeaders
		{
			get => _widget.TabHeaders;
			set => _widget.TabHeaders = value;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TabHeader SelectedTabHeader
		{
			// Returns the wrapped TabHeader, or null when nothing is selected.
			get => _widget.SelectedTabHeader?.TabHeader;
			set
			{
				if (value == null)
				{
					_widget.SelectedTabHeader = null;
				}
				else
				{
					// Finds the header widget whose TabHeader equals value under ==. If none
					// matches, FirstOrDefault returns null and the selection is cleared.
					_widget.SelectedTabHeader = _widget.Children.OfType<TabHeaderWidget>().FirstOrDefault(t => t.TabHeader == value);
				}
			}
		}

		/// <summary>
		/// Left empty on purpose to skip the background erase, which avoids flicker, since the root
		/// widget fills the whole area.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
		}
	}
}
