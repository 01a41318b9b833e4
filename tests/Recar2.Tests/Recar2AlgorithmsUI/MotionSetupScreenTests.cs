using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Dalledor.AppServices;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Setup;
using Dalledor.Video;
using Recar2.Algorithms;
using Recar2.Algorithms.UI;
using Xunit;

namespace Recar2.Tests.Recar2AlgorithmsUI
{
	// Job: CarControl's motion detection setup screen (051's MotionDetectionSetupControl, as 037's
	// MotionDetectionSetup opens it over the channel's frames): a frame shown to the open screen runs
	// the preview algorithm and draws its graph and its pictures (GDI renderer), and the minimum
	// threshold typed on the second tab, which reaches the stored parameters only through its copy
	// into the first tab, is stored.
	public class MotionSetupScreenTests
	{
		/// <summary>
		/// Publishes one Y8 frame of a single grey level, as a channel hands its frames on.
		/// </summary>
		internal static void PublishGrey(ImageSourceSubscriptions frames, ImageDataAllocator allocator, int width, int height, byte grey)
		{
			using (var frame = new Reference<ImageData>())
			{
				Assert.True(allocator.TryAllocate(frame, ImageDataFormat.Y8, width, height));
				for (int y = 0; y < height; y++)
					Marshal.Copy(Enumerable.Repeat(grey, width).ToArray(), 0, frame.Value.Scan0 + y * frame.Value.Stride, width);
				frames.Publish(frame, new MetadataContainer());
			}
		}

		[Fact]
		public void ThresholdTypedOnTheSecondTabIsStoredAndAFrameDrawsTheGraph()
		{
			var source = ParametersSource.Create(MotionDetectionAlgParameters.Defaults);
			using var allocator = new ImageDataAllocator();
			var frames = new ImageSourceSubscriptions(allocator);
			using (var screen = new MotionDetectionSetupControl(source, frames, "@Motion"))
			{
				ISetupControl setup = screen;
				setup.BeforeSetup();
				screen.CreateControl();
				setup.UpdateControl();
				setup.ControlShow();

				((NumericUpDown)screen.Controls.Find("_txtCoefMinThreshold2", true)[0]).Value = 0.07m;

				PublishGrey(frames, allocator, 64, 48, 90);
				// The graph is drawn: at least the threshold lines stand out from the background.
				var graph = (System.Drawing.Bitmap)((PictureBox)screen.Controls.Find("_picMotionGraph", true)[0]).Image;
				var background = graph.GetPixel(0, 0);
				Assert.Contains(Enumerable.Range(0, graph.Width * graph.Height), i => graph.GetPixel(i % graph.Width, i / graph.Width) != background);
				// The background picture (GDI renderer) shows the running mean, the first frame's grey 90.
				var picture = screen.Controls.Find("_imgBackground", true)[0];
				using (var shot = new System.Drawing.Bitmap(picture.Width, picture.Height))
				{
					picture.DrawToBitmap(shot, new System.Drawing.Rectangle(0, 0, shot.Width, shot.Height));
					Assert.Equal(System.Drawing.Color.FromArgb(90, 90, 90).ToArgb(), shot.GetPixel(shot.Width / 2, shot.Height / 2).ToArgb());
				}

				Assert.True(setup.Apply());
				setup.ControlHide();
				setup.AfterSetup();
			}

			Assert.Equal(0.07, source.Parameters.CoefMinThreshold, 6);
			Assert.Equal(MotionDetectionAlgParameters.Defaults.CoefMaxThreshold, source.Parameters.CoefMaxThreshold);
		}
	}
}
