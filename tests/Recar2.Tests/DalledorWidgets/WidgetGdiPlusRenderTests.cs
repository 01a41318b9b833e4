using System.Drawing;
using System.Windows.Forms;
using Dalledor.Widgets;
using Dalledor.Widgets.Primitives;
using Xunit;

namespace Recar2.Tests.DalledorWidgets
{
	// Job: a widget drawn through the GDI+ render context (the path that runs where OpenGL is not
	// had). A translucent RectangleWidget fills only its own area, blended with what is under it.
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

				context.Begin(new PaintEventArgs(graphics, new Rectangle(0, 0, 20, 20)));
				widget.Render(context, new Point(5, 5), new Rectangle(0, 0, 20, 20));
				context.End();

				var inside = bitmap.GetPixel(10, 10);
				Assert.Equal(255, inside.B);
				Assert.InRange(inside.R, 100, 160);
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(2, 2).ToArgb());
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(16, 16).ToArgb());
			}
		}
	}
}
