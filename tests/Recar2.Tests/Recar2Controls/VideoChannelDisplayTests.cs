using System.Drawing;
using System.Windows.Forms;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Widgets;
using Recar2.Algorithms;
using Recar2.Algorithms.Preprocessing;
using Recar2.Controllers.Widgets;
using Recar2.Core.UI;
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

		// Hands a frame to the display controller and paints it, as its channel and its image do.
		private sealed class FrameDisplay : FrameImageVideoDisplayController<FrameImage>
		{
			public FrameDisplay(FrameImage image) : base(image, new KernelUIConfiguration()) { }

			public void Receive(IReadOnlyReference<ImageData> frame) => OnFrameReceived(frame, new MetadataContainer());

			public void Paint(Graphics graphics) => OnImagePaint(Image, new PaintEventArgs(graphics, Image.ClientRectangle));
		}

		[Fact]
		public void ContrastOfTheZoneIsShownOnceAFrameArrives()
		{
			using (var image = new FrameImage { SizeMode = ImageSizeMode.Stretch, Size = new Size(200, 100), Matrix = new ColorMatrix() })
			using (var display = new FrameDisplay(image) { ShowImageContrast = true })
			using (var allocator = new ImageDataAllocator())
			using (var frame = new Reference<ImageData>())
			using (var bitmap = new Bitmap(image.ClientRectangle.Right, image.ClientRectangle.Bottom))
			using (var graphics = Graphics.FromImage(bitmap))
			{
				Assert.True(allocator.TryAllocate(frame, ImageDataFormat.Y8, 200, 100));
				display.Receive(frame);
				graphics.Clear(Color.White);
				display.Paint(graphics);

				// The badge's dark backing: 65 x 20 at the right edge, half way down.
				var client = image.ClientRectangle;
				Assert.True(bitmap.GetPixel(client.Right - 69, (client.Height - 20) / 2 + 1).GetBrightness() < 0.5f);
			}
		}
	}
}
