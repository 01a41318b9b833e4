using Dalledor.Imaging;
using Xunit;

namespace Recar2.Tests.DalledorImaging
{
	public class FrameImageTests
	{
		[Fact]
		public void RemovingAnEarlierFrameKeepsTheSelectedFrame()
		{
			using (var image = new FrameImage())
			{
				var first = new Frame(10, 10, 20, 20);
				var second = new Frame(40, 10, 20, 20);
				image.Frames.Add(first);
				image.Frames.Add(second);
				image.SelectedFrame = second;

				image.Frames.Remove(first);

				Assert.Same(second, image.SelectedFrame);
			}
		}

		[Fact]
		public void UserPaintedFrameOfAMatrixImageIsPaintedInScreenCoordinates()
		{
			// A ScrollImage keeps its frames in matrix coordinates; at this size one matrix cell
			// spans several screen pixels.
			using (var image = new ScrollImage())
			using (var bitmap = new System.Drawing.Bitmap(120, 80))
			using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
			{
				image.Matrix = new Matrix(16, 16);
				image.Size = new System.Drawing.Size(120, 80);
				var frame = new Frame(2, 3, 4, 5) { UserPaint = true };
				image.Frames.Add(frame);
				var painted = System.Drawing.Rectangle.Empty;
				frame.Paint += (sender, args) => painted = args.ClipRectangle;

				FrameRenderer.RenderFrames(image, graphics);

				Assert.Equal(image.CoordConverter.ConvertMatrixToScreen(frame.Rect, frame.Outline), painted);
			}
		}

		[Fact]
		public void ScrollImageOfAMatrixJustAboveTheMinimumZoomSizeCanBeZoomed()
		{
			// A 16x16 matrix leaves no whole 5-pixel zoom step above the 15-pixel minimum.
			using (var image = new ScrollImage())
			{
				image.Matrix = new Matrix(16, 16);
				image.Scale = 1;
				image.Size = new System.Drawing.Size(120, 80);

				Assert.Equal(new System.Drawing.Rectangle(0, 0, 16, 16), image.MatrixRect);
			}
		}
	}
}
