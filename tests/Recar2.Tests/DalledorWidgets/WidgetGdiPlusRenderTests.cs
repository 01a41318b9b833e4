using System.Drawing;
using System.Windows.Forms;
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
		public void ScrollViewPaintsItsBackgroundAndScrollBarsThroughGdiPlus()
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
		}
	}
}
