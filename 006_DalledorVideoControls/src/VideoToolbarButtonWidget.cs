/*
 * Draws a toolbar button with a centered image over a highlight that appears on hover or while
 * checked. Setting Image, DisplayName or IsChecked to a different value repaints the widget, and a
 * change of IsChecked also raises IsCheckedChanged before the repaint. Only a GDI+ context with a
 * Graphics gets this drawing; any other context falls back to the base widget rendering.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Events;
using Dalledor.Framework;
using Dalledor.GdiPlus;
using Dalledor.Localization;
using Dalledor.Widgets;

namespace Dalledor.Video.Controls
{
	internal class VideoToolbarButtonWidget : Widget
	{
		private static readonly object IsCheckedChangedEvent = new object();

		/// <summary>
		/// Handlers are stored in the shared Events list under the static key, so each button needs
		/// no delegate field of its own.
		/// </summary>
		public event EventHandler IsCheckedChanged
		{
			add => Events.AddHandler(IsCheckedChangedEvent, value);
			remove => Events.RemoveHandler(IsCheckedChangedEvent, value);
		}

		protected virtual void OnIsCheckedChanged(EventArgs e)
		{
			Events.Raise(this, IsCheckedChangedEvent, e);
		}

		public VideoToolbarButtonWidget() : base(WidgetFlags.None)
		{
			Cursor = Cursors.Hand;
		}

		private Image _image;
		private bool _isChecked;
		private IStringSource _displayName;

		public IStringSource DisplayName
		{
			get => _displayName;
			set
			{
				if (!ReferenceEquals(_displayName, value))
				{
					_displayName = value;
					Invalidate();
				}
			}
		}

		public Image Image
		{
			get => _image;
			set
			{
				if (!ReferenceEquals(_image, value))
				{
					_image = value;
					Invalidate();
				}
			}
		}

		public bool IsChecked
		{
			get => _isChecked;
			set
			{
				// Setting the same value returns early, so handlers and repaints happen only on a
				// real change.
				if (_isChecked != value)
				{
					_isChecked = value;

					OnIsCheckedChanged(EventArgs.Empty);
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Hover and press both change which highlight and fill are drawn, so each change repaints.
		/// </summary>
		protected override void OnIsMouseDirectlyOverChanged(EventArgs e)
		{
			base.OnIsMouseDirectlyOverChanged(e);
			Invalidate();
		}

		protected override void OnIsPressedChanged(EventArgs e)
		{
			base.OnIsPressedChanged(e);
			Invalidate();
		}

		protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
		{
			if (context is GdiPlusRenderContext renderContextWinForms and { Graphics: { } })
			{
				RenderGdiPlus(renderContextWinForms.Graphics, location);
			}
			else
			{
				base.OnRender(context, location, clipRectangle);
			}
		}

		private void RenderGdiPlus(Graphics graphics, Point location)
		{
			var rectangle = new Rectangle(location, Size);

			// A checked button stays highlighted even when disabled. Hover highlights only an
			// enabled button. Mono maps gdi32 to libgdiplus, which has no CreatePen: there GDI+
			// draws the same border and fill.
			if (((IsMouseDirectlyOver && IsEnabled) || IsChecked) && Type.GetType("Mono.Runtime") != null)
			{
				graphics.GdiFill(IsPressed ? Color.FromArgb(27, 27, 28) : Color.FromArgb(45, 45, 48), rectangle);
				using var borderPen = new Pen(Color.FromArgb(51, 153, 255));
				// DrawRectangle includes the right and bottom edges, so Width - 1 and Height - 1
				// cover the same pixels as the GDI Rectangle call below, which excludes them.
				graphics.DrawRectangle(borderPen, location.X, location.Y, Width - 1, Height - 1);
			}
			else if ((IsMouseDirectlyOver && IsEnabled) || IsChecked)
			{
				// The device context is borrowed from Graphics and must be released in the outer
				// finally before Graphics draws the image below.
				var hdc = graphics.GetHdc();

				try
				{
					var borderPen = Native.Gdi32.CreatePen(Native.PenStyle.PS_SOLID,
					                                       1,
					                                       Native.Macro.RGB(51, 153, 255));

					var fillBrush = Native.Gdi32.CreateSolidBrush(
						IsPressed
							? Native.Macro.RGB(27, 27, 28)
							: Native.Macro.RGB(45, 45, 48));

					// SelectObject returns the objects it replaces; they are kept so the device
					// context can be given them back.
					var oldPen = Native.Gdi32.SelectObject(hdc, borderPen);
					var oldBrush = Native.Gdi32.SelectObject(hdc, fillBrush);

					try
					{
						Native.Gdi32.Rectangle(hdc, location.X, location.Y, location.X + Width, location.Y + Height);
					}
					finally
					{
						// The previous pen and brush are selected back before these are deleted.
						Native.Gdi32.SelectObject(hdc, oldBrush);
						Native.Gdi32.SelectObject(hdc, oldPen);
						Native.Gdi32.DeleteObject(borderPen);
						Native.Gdi32.DeleteObject(fillBrush);
					}
				}
				finally
				{
					graphics.ReleaseHdc(hdc);
				}
			}

			if (Image != null)
			{
				var imageLocation = rectangle;
				// The image is drawn at 32x32 scaled to the current DPI and centered: a
				// 40-pixel-wide button with a 32-pixel image moves it in by (40 - 32)/2 = 4. A
				// button smaller than the image gives a negative offset, so the image overhangs
				// equally on both sides.
				var imageSize = DpiConverter.DefaultToCurrent.Rescale(new Size(32, 32));
				imageLocation.X += (imageLocation.Width - imageSize.Width)/2;
				imageLocation.Y += (imageLocation.Height - imageSize.Height)/2;
				imageLocation.Width = imageSize.Width;
				imageLocation.Height = imageSize.Height;

				graphics.DrawImage(Image, imageLocation);
			}
		}
	}
}
