using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.GdiPlus;
using Dalledor.OpenGL;

namespace Dalledor.Widgets
{
	/// <summary>
	/// Represents stack panel widget which is able to arrange child widgets using various layout options using StackPanel algorithm.
	/// </summary>
	public class StackPanelWidget : Widget
	{
		#region private fields

		/// <summary>
		/// Key for the shared event handler list; one instance serves all panels.
		/// </summary>
		private static readonly object OrientationChangedEvent = new object();

		private Orientation _orientation;

		#endregion

		#region public events

		/// <summary>
		/// Occurs when orientation of the widget is changed.
		/// </summary>
		public event EventHandler OrientationChanged
		{
			add
			{
				Events.AddHandler(OrientationChangedEvent, value);
			}
			remove
			{
				Events.RemoveHandler(OrientationChangedEvent, value);
			}
		}

		/// <summary>
		/// Raises the <see cref="OrientationChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnOrientationChnaged(EventArgs e)
		{
			Events.Raise(this, OrientationChangedEvent, e);
		}

		#endregion

		#region ctor

		/// <summary>
		/// Initializes new instance of the <see cref="StackPanelWidget"/> class.
		/// </summary>
		/// <param name="flags">Optional widget flags.</param>
		public StackPanelWidget(WidgetFlags flags = WidgetFlags.None)
			: base(flags)
		{
			_orientation = Orientation.Horizontal;
		}

		#endregion

		#region public properties

		/// <summary>
		/// Gets/sets panel orientation.
		/// </summary>
		public Orientation Orientation
		{
			get
			{
				return _orientation;
			}
			set
			{
				if (_orientation != value)
				{
					_orientation = value;

					ArrangeChildren();

					OnOrientationChnaged(EventArgs.Empty);
				}
			}
		}

		#endregion

		#region protected methods

		/// <summary>
		/// Every child is watched for size, visibility and layout changes, since each of these
		/// moves its followers; the handlers are removed again in OnWidgetRemoved.
		/// </summary>
		protected override void OnWidgetAdded(WidgetEventArgs e)
		{
			var widget = e.Widget;

			widget.SizeChanged += OnChildWidgetSizeChanged;
			widget.IsVisibleChanged += OnChildWidgetIsVisibleChanged;
			widget.LayoutChanged += OnChildWidgetLayoutChanged;

			ArrangeChildren();

			base.OnWidgetAdded(e);
		}

		protected override void OnWidgetRemoved(WidgetEventArgs e)
		{
			var widget = e.Widget;

			widget.SizeChanged -= OnChildWidgetSizeChanged;
			widget.IsVisibleChanged -= OnChildWidgetIsVisibleChanged;
			widget.LayoutChanged -= OnChildWidgetLayoutChanged;

			ArrangeChildren();

			base.OnWidgetRemoved(e);
		}

		private void OnChildWidgetSizeChanged(object sender, EventArgs e)
		{
			ArrangeChildren();
		}

		private void OnChildWidgetIsVisibleChanged(object sender, EventArgs e)
		{
			ArrangeChildren();
		}

		private void OnChildWidgetLayoutChanged(object sender, EventArgs e)
		{
			ArrangeChildren();
		}

		/// <summary>
		/// Arranges child controls in orderly manner (top left to bottom right)
		/// </summary>
		private void ArrangeChildren()
		{
			// Children are placed one after another along the orientation axis, each offset by its
			// own leading and trailing margin; hidden children take no space. Example: widths 50
			// and 30 with margin 5 on both sides give Left 5 and 65.
			if (!HasChildren) return;

			var position = 0;

			switch (Orientation)
			{
				case Orientation.Horizontal:
				{
					for (var index = 0; index < Children.Count; index++)
					{
						var child = Children[index];

						if (!child.IsVisible) continue;

						if (child.Layout != null)
						{
							position += child.Layout.Margin.Left;
						}

						var width = child.Width;

						// Only the position on the stacking axis is set; the cross axis is always
						// 0 and child sizes are not changed.
						child.Location = new Point(position, 0);

						position += width;

						if (child.Layout != null)
						{
							position += child.Layout.Margin.Right;
						}
					}
				}
					break;
				case Orientation.Vertical:
				{
					for (var index = 0; index < Children.Count; index++)
					{
						var child = Children[index];

						if (!child.IsVisible) continue;

						if (child.Layout != null)
						{
							position += child.Layout.Margin.Top;
						}

						var height = child.Height;

						child.Location = new Point(0, position);

						position += height;

						if (child.Layout != null)
						{
							position += child.Layout.Margin.Bottom;
						}
					}
				}
					break;
			}
		}

		#endregion
	}
}
