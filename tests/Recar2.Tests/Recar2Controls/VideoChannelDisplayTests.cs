using System.Drawing;
using System.Windows.Forms;
using Dalledor.Widgets;
using Recar2.Algorithms;
using Recar2.Algorithms.Preprocessing;
using Recar2.Controllers.Widgets;
using Xunit;

namespace Recar2.Tests.Recar2Controls
{
	// Job: the video channel's display with a recognised plate drawn on it. 037's display
	// controllers put a VideoOverlaysWidget over the video and hand it the decision to show
	// (UpdatePlateImage); the controllers need a live VideoChannel, which only the Kernel makes,
	// behind the licence check, so the overlays are drawn here through the GDI+ render context as
	// the host draws them. A blocked plate is drawn only while blocked plates
	// are shown.
	public class VideoChannelDisplayTests
	{
		private static int PlatePixels(Widget overlays)
		{
			using (var control = new Control())
			using (var context = new GdiPlusRenderContext(control))
			using (var bitmap = new Bitmap(overlays.Width, overlays.Height))
			using (var graphics = Graphics.FromImage(bitmap))
			{
				graphics.Clear(Color.Black);
				var bounds = new Rectangle(Point.Empty, overlays.Size);
				context.Begin(new PaintEventArgs(graphics, bounds));
				overlays.Render(context, Point.Empty, bounds);
				context.End();

				// The plate sits at (15, 18), a third of the width wide: 200 x 42 here.
				var count = 0;
				for (var y = 20; y < 58; y += 2)
					for (var x = 17; x < 213; x += 2)
						if (bitmap.GetPixel(x, y).GetBrightness() > 0.5f)
							count++;
				return count;
			}
		}

		private static Decision Recognised(bool blocked) =>
			new Decision(new Plate("A123BC77", "RU_N01_a000aa00", null), new FrameInfo(), 0, Recar2.Algorithms.MovementDirection.Undefined, 0.9) { IsBlocked = blocked };

		[Fact]
		public void RecognisedPlateIsDrawnOverTheVideo()
		{
			using (var overlays = new VideoOverlaysWidget { Size = new Size(600, 400) })
			{
				var plate = overlays.PlateImage;
				Assert.Equal(new Size(200, 42), plate.Size);
				Assert.Equal(0, PlatePixels(overlays));

				plate.UpdatePlate(Recognised(blocked: false));
				Assert.True(PlatePixels(overlays) > 100);

				plate.UpdatePlate(null);
				Assert.Equal(0, PlatePixels(overlays));

				plate.UpdatePlate(Recognised(blocked: true));
				Assert.Equal(0, PlatePixels(overlays));
				plate.ShowBlocked = true;
				plate.UpdatePlate(Recognised(blocked: true));
				Assert.True(PlatePixels(overlays) > 100);
			}
		}
	}
}
