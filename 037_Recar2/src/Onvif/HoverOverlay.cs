/*
 * Draws a viewfinder-like frame of four corner brackets with no fill, so whatever lies beneath the
 * widget stays visible.
 */
using System.Drawing;
using Dalledor.Widgets;

namespace Recar2.Onvif
{
	internal class HoverOverlay : Widget
	{
		public HoverOverlay()
			: base(WidgetFlags.None)
		{
		}

		/// <summary>
		/// Colour of the brackets themselves; the outline lines stay black.
		/// </summary>
		private Color _foreground = Color.White;

		public Color Foreground
		{
			get => _foreground;
			set
			{
				if (_foreground != value)
				{
					_foreground = value;
					Invalidate();
				}
			}
		}

		protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
		{
			if (context is GdiPlusRenderContext gdiPlusContext)
			{
				RenderGdiPlus(gdiPlusContext.Graphics, location, clipRectangle);
			}
		}

		private void RenderGdiPlus(Graphics graphics, Point location, Rectangle clipRectangle)
		{
			// The frame is inset 3 pixels on the left, 4 on the right, 24 at the top and 25 at the
			// bottom. In a 100x100 widget the corners fall at (3,24), (96,24), (96,75) and (3,75)
			// relative to location.
			int left = location.X + 3;
			int right = location.X + Width - 4;
			int top = location.Y + 24;
			int bottom = location.Y + Height - 25;

			using (Pen pen = new Pen(Foreground))
			{
				// Each corner has two 10-pixel arms. Black lines are drawn first, one pixel to
				// either side of each arm, and then the arm itself in Foreground, so the bracket
				// shows on both light and dark backgrounds.
				graphics.DrawLine(Pens.Black, left, top - 1, left + 10, top - 1);
				graphics.DrawLine(Pens.Black, left, top + 1, left + 10, top + 1);
				graphics.DrawLine(Pens.Black, left - 1, top, left - 1, top + 10);
				graphics.DrawLine(Pens.Black, left + 1, top, left + 1, top + 10);
				graphics.DrawLine(pen, left, top, left + 10, top);
				graphics.DrawLine(pen, left, top, left, top + 10);

				// The same pattern is mirrored here, with the horizontal arm running left from the
				// right edge.
				graphics.DrawLine(Pens.Black, right, top - 1, right - 10, top - 1);
				graphics.DrawLine(Pens.Black, right, top + 1, right - 10, top + 1);
				graphics.DrawLine(Pens.Black, right - 1, top, right - 1, top + 10);
				graphics.DrawLine(Pens.Black, right + 1, top, right + 1, top + 10);
				graphics.DrawLine(pen, right, top, right - 10, top);
				graphics.DrawLine(pen, right, top, right, top + 10);

				// Bottom corners mirror the top ones, with the vertical arm running upward from
				// bottom.
				graphics.DrawLine(Pens.Black, right, bottom - 1, right - 10, bottom - 1);
				graphics.DrawLine(Pens.Black, right, bottom + 1, right - 10, bottom + 1);
				graphics.DrawLine(Pens.Black, right - 1, bottom, right - 1, bottom - 10);
				graphics.DrawLine(Pens.Black, right + 1, bottom, right + 1, bottom - 10);
				graphics.DrawLine(pen, right, bottom, right - 10, bottom);
				graphics.DrawLine(pen, right, bottom, right, bottom - 10);

				graphics.DrawLine(Pens.Black, left, bottom - 1, left + 10, bottom - 1);
				graphics.DrawLine(Pens.Black, left, bottom + 1, left + 10, bottom + 1);
				graphics.DrawLine(Pens.Black, left - 1, bottom, left - 1, bottom - 10);
				graphics.DrawLine(Pens.Black, left + 1, bottom, left + 1, bottom - 10);
				graphics.DrawLine(pen, left, bottom, left + 10, bottom);
				graphics.DrawLine(pen, left, bottom, left, bottom - 10);
			}
		}
	}
}
