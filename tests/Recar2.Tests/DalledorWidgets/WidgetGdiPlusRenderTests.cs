using System.Drawing;
using System.Windows.Forms;
using Dalledor.Imaging;
using Dalledor.Imaging.Widgets;
using Dalledor.Widgets;
using Dalledor.Widgets.Primitives;
using Dalledor.Widgets.Styles;
using Xunit;

namespace Recar2.Tests.DalledorWidgets
{
	// Job: a widget drawn through the GDI+ render context (the path that runs where OpenGL is not
	// had). A translucent RectangleWidget fills only its own area, blended with what is under it;
	// an opaque one takes GdiFill's plain fill (GDI+ under mono, where gdi32 has no brushes).
	public class WidgetGdiPlusRenderTests
	{
		[Fact]
		public void RectangleWidgetFillsItsAreaThroughGdiPlus()
		{
			using (var control = new Control())
			using (var context = new GdiPlusRenderContext(control))
			using (var bitmap = new Bitmap(20, 20))
			using (var graphics = Graphics.FromImage(bitmap))
			{
				graphics.Clear(Color.White);
				var widget = new RectangleWidget { BackColor = Color.FromArgb(128, 0, 0, 255), Bounds = new Rectangle(0, 0, 10, 10) };
				var opaque = new RectangleWidget { BackColor = Color.FromArgb(0, 128, 0), Bounds = new Rectangle(0, 0, 3, 3) };

				context.Begin(new PaintEventArgs(graphics, new Rectangle(0, 0, 20, 20)));
				widget.Render(context, new Point(5, 5), new Rectangle(0, 0, 20, 20));
				opaque.Render(context, new Point(17, 17), new Rectangle(0, 0, 20, 20));
				context.End();

				var inside = bitmap.GetPixel(10, 10);
				Assert.Equal(255, inside.B);
				Assert.InRange(inside.R, 100, 160);
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(2, 2).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(16, 16).ToArgb());
				Assert.Equal(Color.FromArgb(0, 128, 0).ToArgb(), bitmap.GetPixel(18, 18).ToArgb());
			}
		}

		[Fact]
		public void ScrollViewPaintsItsBackgroundAndScrollBarsThroughGdiPlusAndScrolls()
		{
			using (var control = new Control())
			using (var context = new GdiPlusRenderContext(control))
			using (var bitmap = new Bitmap(100, 100))
			using (var graphics = Graphics.FromImage(bitmap))
			{
				var view = new ScrollViewWidget { BackColor = Color.FromArgb(0, 128, 0), Size = new Size(100, 100) };
				// An odd width takes the arrow buttons' integer (GDI) path.
				view.VerticalScrollbar.Width = 17;
				view.Content = new RectangleWidget { Size = new Size(300, 300) };

				context.Begin(new PaintEventArgs(graphics, new Rectangle(0, 0, 100, 100)));
				view.Render(context, Point.Empty, new Rectangle(0, 0, 100, 100));
				context.End();

				var colors = MSVSScrollBarStyle.LightColors;
				Assert.Equal(Color.FromArgb(0, 128, 0).ToArgb(), bitmap.GetPixel(40, 40).ToArgb());
				// The up button: its background at the corner, the arrow at its centre; the track below it.
				Assert.Equal(colors.Background.ToArgb(), bitmap.GetPixel(84, 1).ToArgb());
				Assert.Equal(colors.ArrowNormal.ToArgb(), bitmap.GetPixel(91, 8).ToArgb());
				Assert.Equal(colors.Background.ToArgb(), bitmap.GetPixel(84, 40).ToArgb());
			}

			// Shown in a host, it scrolls its content (a moved child, repainted).
			using (var form = new Form())
			using (var host = new WidgetHostControl { Size = new Size(100, 100), Parent = form })
			using (var bitmap = new Bitmap(100, 100))
			{
				var view = new ScrollViewWidget { BackColor = Color.FromArgb(0, 128, 0), Size = new Size(100, 100) };
				view.Content = new RectangleWidget { Size = new Size(300, 300), BackColor = Color.Blue };
				host.Widget = view;
				form.Show();
				view.VerticalScrollbar.Value = 50;
				Application.DoEvents();
				host.DrawToBitmap(bitmap, new Rectangle(0, 0, 100, 100));
				Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(40, 40).ToArgb());
			}
		}

		// A video frame in ImageDataDisplayWidget, in a WidgetHostControl's GdiPlus context (no DIB
		// under mono): a BGR24 frame (red | green halves) and a Y8 one (grey 60 | 200), at 1:1 and
		// scaled 2x with the aspect kept (BackColor bars above and below). Scaled, the last left
		// pixel keeps its colour without Smooth and is blended with Smooth.
		[Fact]
		public void ImageDataDisplayWidgetShowsFramesInTheirColours()
		{
			var bgr = new byte[64 * 48 * 3];
			var y8 = new byte[64 * 48];
			for (int i = 0; i < y8.Length; i++)
			{
				bool left = i % 64 < 32;
				bgr[3 * i + 1] = left ? (byte)0 : (byte)255;
				bgr[3 * i + 2] = left ? (byte)255 : (byte)0;
				y8[i] = left ? (byte)60 : (byte)200;
			}
			using (var form = new Form { ClientSize = new Size(128, 120) })
			using (var host = new WidgetHostControl())
			using (var frameBgr = ImageData.FromArray(bgr, 64, 48, ImageDataFormat.BGR24, 1))
			using (var frameY8 = ImageData.FromArray(y8, 64, 48, ImageDataFormat.Y8, 1))
			{
				var widget = new ImageDataDisplayWidget { BackColor = Color.Blue };
				host.Widget = widget;
				form.Controls.Add(host);
				form.Show();
				foreach (var (frame, leftColor, rightColor) in new[] { (frameBgr, Color.Red, Color.Lime), (frameY8, Color.FromArgb(60, 60, 60), Color.FromArgb(200, 200, 200)) })
				foreach (int scale in new[] { 1, 2 })
				foreach (bool smooth in new[] { false, true })
				{
					host.Size = new Size(64 * scale, scale == 1 ? 48 : 120);
					widget.Bounds = host.ClientRectangle;
					widget.Smooth = smooth;
					Assert.True(widget.UpdateImage(frame));
					int top = scale == 1 ? 0 : 12;
					using (var bitmap = new Bitmap(host.Width, host.Height))
					{
						host.DrawToBitmap(bitmap, host.ClientRectangle);
						Assert.Equal(leftColor.ToArgb(), bitmap.GetPixel(10 * scale, top + 10 * scale).ToArgb());
						Assert.Equal(rightColor.ToArgb(), bitmap.GetPixel(50 * scale, top + 40 * scale).ToArgb());
						Assert.Equal(smooth && scale == 2, bitmap.GetPixel(32 * scale - 1, top + 20).ToArgb() != leftColor.ToArgb());
						if (scale == 2)
							Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(64, 5).ToArgb());
					}
				}
			}
		}
	}
}
