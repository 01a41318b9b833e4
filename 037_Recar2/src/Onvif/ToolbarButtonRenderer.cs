/*
 * Paints the frame and background of a toolbar button onto a GDI+ surface, choosing colors by
 * state: pressed wins over mouse-over, which wins over idle. Each state fills a vertical gradient
 * inset by one pixel and draws a one-pixel border with the corner pixels left out. It then adds a
 * highlight line just inside the top border and another below the bottom border. Brushes and pens
 * are created and disposed on every call, and all colors come from WhiteThemeColors.
 */
using Dalledor.Widgets;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Recar2.Onvif
{
	internal class ToolbarButtonRenderer : IWidgetRenderer
	{
		/// <summary>
		/// Lists the widget states this renderer's output depends on: press, hover and enabled
		/// state are the only inputs Render uses to choose what to paint.
		/// </summary>
		public RendererInvalidateFlags InvalidateFlags => RendererInvalidateFlags.IsPressed |
															RendererInvalidateFlags.IsMouseOver |
															RendererInvalidateFlags.IsEffectiveEnabled;
		public void Render(Widget widget, IWidgetRenderContext renderContext, Point location, Rectangle clipRectangle)
		{
			//Main Border
			Rectangle widgetRectangle = new Rectangle(location, widget.Size);
			// Other render context types are skipped, so nothing is painted for them.
			if (renderContext is GdiPlusRenderContext gdiPlusRenderContext)
			{
				// A widget that is not effectively enabled gets no frame or background at all.
				if (widget.IsEffectiveEnabled)
				{
					if (widget.IsPressed)
					{
						var backgroundRectangle = widgetRectangle;
						// The brush is built from the full widget rectangle before the copy is
						// inset, so the gradient spans the whole button height while the fill
						// stops short of it.
						using (var brush = new LinearGradientBrush(backgroundRectangle, WhiteThemeColors.ButtonBackgroundPressed, WhiteThemeColors.ButtonBackgroundPressed2, LinearGradientMode.Vertical))
						{
							// Inset one pixel on every side, then drop one more row: at (10,25)
							// with size 200x25 the fill becomes (11,26,198,22), covering rows 26
							// to 47. This leaves row 48 for the bottom border and row 49 for the
							// bottom highlight.
							backgroundRectangle.Inflate(-1, -1);
							backgroundRectangle.Height -= 1;
							gdiPlusRenderContext.Graphics.FillRectangle(brush, backgroundRectangle);
						}
						using (var pen = new Pen(WhiteThemeColors.ButtonBorderPressed))
						{
							int left_x = location.X;
							// The right edge x coordinate: for X=10, Width=200 it is 209.
							int right_x = location.X + widget.Width - 1;
							int start_y = location.Y;
							// The bottom border sits on the second-to-last row, one above the
							// highlight drawn later on the last row; for Y=25, Height=25 that is
							// row 48.
							int end_y = location.Y + widget.Height - 2;
							//outer borders
							gdiPlusRenderContext.Graphics.DrawLine(pen, left_x + 1, start_y, right_x - 1, start_y);
							gdiPlusRenderContext.Graphics.DrawLine(pen, left_x + 1, end_y, right_x - 1, end_y);
							gdiPlusRenderContext.Graphics.DrawLine(pen, left_x, start_y + 1, left_x, end_y - 1);
							gdiPlusRenderContext.Graphics.DrawLine(pen, right_x, start_y + 1, right_x, end_y - 1);
						}
						using (var pen = new Pen(WhiteThemeColors.ButtonBorderPressedHightLight))
						{
							int start_x = location.X;
							int end_x = location.X + widget.Width - 1;
							int y = location.Y + 1;
							// The highlight sits on the row just inside the top border and is
							// inset two pixels on each side to stay clear of the vertical border
							// lines: for X=10, Width=200 it spans x 12 to 207.
							gdiPlusRenderContext.Graphics.DrawLine(pen, start_x + 2, y, end_x - 2, y);
						}
						using (var pen = new Pen(WhiteThemeColors.ButtonBorderPressedHightLight))
						{
							int start_x = location.X;
							int end_x = location.X + widget.Width - 1;
							// This is the last pixel row of the widget, below the bottom border;
							// for Y=25, Height=25 it is row 49.
							int y = location.Y + widget.Height - 1;
							gdiPlusRenderContext.Graphics.DrawLine(pen, start_x + 1, y, end_x - 1, y);
						}
					}
					else if (widget.IsMouseOver)
					{
						var backgroundRectangle = widgetRectangle;
						using (var brush = new LinearGradientBrush(backgroundRectangle, WhiteThemeColors.ButtonBackgroundMouseOver, WhiteThemeColors.ButtonBackgroundMouseOver2, LinearGradientMode.Vertical))
						{
							backgroundRectangle.Inflate(-1, -1);
							backgroundRectangle.Height -= 1;
							gdiPlusRenderContext.Graphics.FillRectangle(brush, backgroundRectangle);
						}
						using (var pen = new Pen(WhiteThemeColors.ButtonBorderMouseOver))
						{
							int left_x = location.X;
							int right_x = location.X + widget.Width - 1;
							int start_y = location.Y;
							int end_y = location.Y + widget.Height - 2;
							//outer borders
							gdiPlusRenderContext.Graphics.DrawLine(pen, left_x + 1, start_y, right_x - 1, start_y);
							gdiPlusRenderContext.Graphics.DrawLine(pen, left_x + 1, end_y, right_x - 1, end_y);
							gdiPlusRenderContext.Graphics.DrawLine(pen, left_x, start_y + 1, left_x, end_y - 1);
							gdiPlusRenderContext.Graphics.DrawLine(pen, right_x, start_y + 1, right_x, end_y - 1);
						}
						using (var pen = new Pen(WhiteThemeColors.ButtonBorderMouseOverHightLight))
						{
							int start_x = location.X;
							int end_x = location.X + widget.Width - 1;
							int y = location.Y + 1;
							gdiPlusRenderContext.Graphics.DrawLine(pen, start_x + 2, y, end_x - 2, y);
						}
						using (var pen = new Pen(WhiteThemeColors.ButtonBorderMouseOverHightLight))
						{
							int start_x = location.X;
							int end_x = location.X + widget.Width - 1;
							int y = location.Y + widget.Height - 1;
							gdiPlusRenderContext.Graphics.DrawLine(pen, start_x + 1, y, end_x - 1, y);
						}
					}
					else
					{
						var backgroundRectangle = widgetRectangle;
						using (var brush = new LinearGradientBrush(backgroundRectangle, WhiteThemeColors.ButtonBackground, WhiteThemeColors.ButtonBackground2, LinearGradientMode.Vertical))
						{
							backgroundRectangle.Inflate(-1, -1);
							backgroundRectangle.Height -= 1;
							gdiPlusRenderContext.Graphics.FillRectangle(brush, backgroundRectangle);
						}
						using (var pen = new Pen(WhiteThemeColors.ButtonBorder))
						{
							int left_x = location.X;
							int right_x = location.X + widget.Width - 1;
							int start_y = location.Y;
							int end_y = location.Y + widget.Height - 2;
							//outer borders
							gdiPlusRenderContext.Graphics.DrawLine(pen, left_x + 1, start_y, right_x - 1, start_y);
							gdiPlusRenderContext.Graphics.DrawLine(pen, left_x + 1, end_y, right_x - 1, end_y);
							gdiPlusRenderContext.Graphics.DrawLine(pen, left_x, start_y + 1, left_x, end_y - 1);
							gdiPlusRenderContext.Graphics.DrawLine(pen, right_x, start_y + 1, right_x, end_y - 1);
						}
						using (var pen = new Pen(WhiteThemeColors.ButtonBorderHightLight))
						{
							int start_x = location.X;
							int end_x = location.X + widget.Width - 1;
							int y = location.Y + 1;//3dBorder
							gdiPlusRenderContext.Graphics.DrawLine(pen, start_x + 2, y, end_x - 2, y);
						}
						using (var pen = new Pen(WhiteThemeColors.ButtonBorderHightLight))
						{
							int start_x = location.X;
							int end_x = location.X + widget.Width - 1;
							int y = location.Y + widget.Height - 1;
							gdiPlusRenderContext.Graphics.DrawLine(pen, start_x + 1, y, end_x - 1, y);
						}
					}
				}
			}
		}
	}
}
